/*
 * Parses simple key = "value" text into a dictionary. Parse walks the string one character at a
 * time using a shared position. A '#' skips the rest of the line, and a letter or underscore
 * starts a key read by ParseKey. SkipToEqual then moves past the '=', and ParseValue takes the
 * text between the next two double quotes. Any other character is skipped. For example, `name =
 * "Lab" # note` yields {name: Lab}.
 */
using System.Collections.Generic;
using System.Text;

namespace FacilityManager.Utils
{
    public class Deserializer
    {
        private Dictionary<string, string> _parameters;
        private string _inputString;
        private int _position;
        private StringBuilder _buffer;
        
        public Deserializer()
        {
            _buffer = new StringBuilder();
            _parameters = new Dictionary<string, string>();
        }
        
        public Dictionary<string, string> Parse(string inputString)
        {
            // A new dictionary is made on each call, so results from an earlier call are not
            // changed. Position and buffer are instance fields shared by every call.
            _parameters = new Dictionary<string, string>();
            _inputString = inputString;
            _position = 0;
            
            while (true)
            {
                if (_position >= _inputString.Length)
                {
                    return _parameters;
                }
                var c = Peek();

                if (c == '#')
                {
                    SkipAllLine();
                } 
                else if (char.IsLetter(c) || c == '_')
                {
                    var key = ParseKey();
                    SkipToEqual();
                    var value = ParseValue();
                    
                    // Add throws ArgumentException when a key appears twice.
                    _parameters.Add(key, value);
                }
                else
                {
                    _position++;
                }
            }
        }

        private void SkipToEqual()
        {
            // There is no end-of-input check here. If no '=' follows a key, Peek reads past the
            // end and throws IndexOutOfRangeException. ParseValue behaves the same way when quotes
            // are missing.
            while (true)
            {
                if (Peek() == '=')
                {
                    _position++;
                    return;
                }
                _position++;
            }
        }

        private void SkipAllLine()
        {
            while (true)
            {
                if (_position >= _inputString.Length)
                    return;

                var c = Peek();
                
                // A '\0' also counts as a line end, and the terminating character is consumed.
                if (c == '\n' || c == '\0')
                {
                    _position++;
                    return;
                }

                _position++;
            }
        }

        private char Peek()
        {
            return _inputString[_position];
        }
        
        private string ParseKey()
        {
            _buffer.Clear();
            
            while (true)
            {
                var c = Peek();
                // Keys may contain digits after the first character. Reading stops at the first
                // other character, such as a space, which SkipToEqual then passes over.
                if (!(char.IsLetterOrDigit(c) || c == '_')) 
                    break;
                _buffer.Append(c);
                _position++;
            }
            
            return _buffer.ToString();
        }

        private string ParseValue()
        {
            // Everything between '=' and the opening quote is skipped. Values have no escape
            // sequence, so a value cannot contain a double quote, and it may span several lines.
            while (true)
            {
                if (Peek() == '"')
                {
                    _position++;
                    break;
                }
                _position++;
            }
            
            _buffer.Clear();
            
            while (true)
            {
                var c = Peek();
                
                if (c == '"') 
                {
                    _position++;
                    break;
                }
                _buffer.Append(c);
                _position++;
            }

            return _buffer.ToString();
        }
    }
}
