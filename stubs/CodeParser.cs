// Stand-in for the code parser's SQL scanner: splits SQL text into tokens with their kind,
// position and length, skipping white space and comments. Kind 0 ends the text; 23 is a comma.
using System;
using System.Collections.Generic;

namespace DevExpress.CodeParser {
    public class Token {
        public const int End = 0, Word = 1, Number = 2, Text = 3, Symbol = 4, Comma = 23;
        public Token(int type, int startPosition, int length) {
            Type = type;
            StartPosition = startPosition;
            Length = length;
        }
        public int Type { get; }
        public int StartPosition { get; }
        public int Length { get; }
    }

    public class TokenCollection : List<Token> { }

    public class SourceStringReader : IDisposable {
        public SourceStringReader(string source) { Source = source; }
        public string Source { get; }
        public void Dispose() { }
    }

    public class CommonSqlScanner {
        readonly string text;
        int position;

        public CommonSqlScanner(SourceStringReader reader) { text = reader.Source; }

        public Token Scan() {
            SkipSpaceAndComments();
            int start = position;
            if(position >= text.Length)
                return new Token(Token.End, start, 0);
            char c = text[position++];
            int type;
            if(c == '\'' || c == '"') {
                type = c == '"' ? Token.Word : Token.Text;
                while(position < text.Length) {
                    if(text[position++] != c)
                        continue;
                    if(position < text.Length && text[position] == c)
                        position++;
                    else
                        break;
                }
            } else if(char.IsLetter(c) || c == '_' || c == '@' || c == '$') {
                type = Token.Word;
                while(position < text.Length && (char.IsLetterOrDigit(text[position]) || text[position] == '_' || text[position] == '$'))
                    position++;
            } else if(char.IsDigit(c)) {
                type = Token.Number;
                while(position < text.Length && (char.IsDigit(text[position]) || text[position] == '.'))
                    position++;
            } else
                type = c == ',' ? Token.Comma : Token.Symbol;
            return new Token(type, start, position - start);
        }

        void SkipSpaceAndComments() {
            while(position < text.Length) {
                if(char.IsWhiteSpace(text[position]))
                    position++;
                else if(string.CompareOrdinal(text, position, "--", 0, 2) == 0)
                    position = End(text.IndexOf('\n', position), 0);
                else if(string.CompareOrdinal(text, position, "/*", 0, 2) == 0)
                    position = End(text.IndexOf("*/", position + 2, StringComparison.Ordinal), 2);
                else
                    return;
            }
        }

        int End(int found, int length) {
            return found < 0 ? text.Length : found + length;
        }
    }
}
