/*
 * Builds a wizard form from the page factory the subclass creates for the client, opens it on the
 * start page as a modal dialog and returns how it was closed. The form shows one page at a time.
 * Next commits the page, then either moves to the page type it names, pushing the old page on a
 * stack, or closes with OK when no type comes back. Back pops that stack, and Finish closes with
 * OK once the page commits. Every page shares the single model passed to Run.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.DataAccess.Wizard.Native;
using DevExpress.DataAccess.Wizard.Presenters;
using DevExpress.DataAccess.Wizard.Views;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors;

namespace DevExpress.DataAccess.UI.Wizard {
    /// <summary>
    /// Runs a modal wizard that starts on StartPage and walks the pages the factory builds.
    /// </summary>
    public abstract class DataSourceWizardRunnerBase<TModel, TClient> {
        readonly IWin32Window owner;

        protected DataSourceWizardRunnerBase(UserLookAndFeel lookAndFeel, IWin32Window owner) {
            this.owner = owner;
        }

        protected abstract Type StartPage { get; }
        protected abstract string WizardTitle { get; }
        protected abstract WizardPageFactoryBase<TModel, TClient> CreatePageFactory(TClient client);

        public TModel WizardModel { get; private set; }

        public DialogResult Run(TClient client, TModel model) {
            using(var form = new WizardForm<TModel>(CreatePageFactory(client).GetPage, model) { Text = WizardTitle }) {
                form.ShowPage(StartPage);
                DialogResult result = form.ShowDialog(owner);
                // The model passed in is stored whatever the result, Cancel included, so
                // WizardModel holds any edits the pages committed before the dialog closed.
                WizardModel = model;
                return result;
            }
        }
    }

    /// <summary>
    /// Shows the current page's view under its header; Back returns to the previous page.
    /// </summary>
    class WizardForm<TModel> : Form {
        readonly Func<Type, IWizardPage<TModel>> createPage;
        readonly TModel model;
        /// <summary>
        /// Holds the pages shown before the current one, most recent on top; a page reached by Back
        /// is the same instance, so its state is kept.
        /// </summary>
        readonly Stack<IWizardPage<TModel>> previousPages = new Stack<IWizardPage<TModel>>();
        readonly Label header = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft, Font = new Font(DefaultFont.FontFamily, 11) };
        readonly Panel content = new Panel { Dock = DockStyle.Fill };
        readonly BackButton backButton = new BackButton { Name = "backButton", Dock = DockStyle.Left, Width = 32 };
        readonly SimpleButton nextButton = new SimpleButton { Name = "nextButton", Text = "Next" };
        readonly SimpleButton finishButton = new SimpleButton { Name = "finishButton", Text = "Finish" };
        readonly SimpleButton cancelButton = new SimpleButton { Name = "cancelButton", Text = "Cancel", DialogResult = DialogResult.Cancel };
        IWizardPage<TModel> page;

        public WizardForm(Func<Type, IWizardPage<TModel>> createPage, TModel model) {
            this.createPage = createPage;
            this.model = model;
            ClientSize = new Size(620, 460);
            StartPosition = FormStartPosition.CenterParent;
            CancelButton = cancelButton;
            var top = new Panel { Dock = DockStyle.Top, Height = 40 };
            top.Controls.AddRange(new Control[] { header, backButton });
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.AddRange(new Control[] { cancelButton, finishButton, nextButton });
            Controls.AddRange(new Control[] { content, top, buttons });
            // Back is enabled only when the stack holds a page, so Pop never runs on an empty
            // stack; going back does not commit the current page.
            backButton.Click += (sender, e) => ShowPage(previousPages.Pop());
            nextButton.Click += (sender, e) => {
                // A page that fails to commit keeps the wizard where it is.
                if(!page.Commit())
                    return;
                Type next = page.GetNextPageType();
                if(next == null) {
                    // Setting DialogResult closes the modal form, so Next on a last page acts like
                    // Finish.
                    DialogResult = DialogResult.OK;
                    return;
                }
                previousPages.Push(page);
                ShowPage(next);
            };
            finishButton.Click += (sender, e) => {
                if(page.Commit())
                    DialogResult = DialogResult.OK;
            };
        }

        public void ShowPage(Type pageType) {
            ShowPage(createPage(pageType));
        }

        /// <summary>
        /// Unhooking the old page first means only the page on screen updates the buttons.
        /// </summary>
        void ShowPage(IWizardPage<TModel> newPage) {
            if(page != null)
                page.Changed -= OnPageChanged;
            page = newPage;
            // The model is assigned before Begin so the page can load its view from it.
            page.Model = model;
            page.Begin();
            header.Text = ((IWizardPageView)page.PageContent).HeaderDescription;
            var view = (Control)page.PageContent;
            view.Dock = DockStyle.Fill;
            // Controls.Clear removes the previous view without disposing it, so a page reached
            // again through Back can show its view again.
            content.Controls.Clear();
            content.Controls.Add(view);
            page.Changed += OnPageChanged;
            // Called once directly so the buttons match the new page before any change event; with
            // an empty stack, as on the start page, Back is disabled.
            OnPageChanged(page, EventArgs.Empty);
        }

        void OnPageChanged(object sender, EventArgs e) {
            backButton.Enabled = previousPages.Count > 0;
            nextButton.Enabled = page.MoveNextEnabled;
            finishButton.Enabled = page.FinishEnabled;
        }
    }
}
