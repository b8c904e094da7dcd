/*
 * Parses JSON text by recursive descent over one string with one moving index. jsonDecode reads
 * one value, skips trailing space and keeps the result only if the index reached the end, so 1 2
 * gives null. ParseValue picks a parser by the first non-space character. Each parser moves index
 * past what it read and returns false on malformed input, and that false unwinds to null.
 */
using System.Collections;
using System.Globalization;
using System.Text;

namespace EvroLio.Utils
{
    /// <summary>
    /// Decodes JSON text: objects as JsonHashtable (values also in order in ValueList), arrays as
    /// ArrayList, numbers as double, and strings, true, false and null. Text that is not JSON gives null.
    /// </summary>
    public class FCJson
    {
        private string json;
        private int index;

        public static object jsonDecode(string json)
        {
            if (string.IsNullOrEmpty(json))
                return null;
            // A new parser per call gives each call its own index, starting at 0.
            FCJson parser = new FCJson { json = json };
            bool success = parser.ParseValue(out object value);
            parser.SkipSpace();
            return success && parser.index == json.Length ? value : null;
        }

        private void SkipSpace()
        {
            while (index < json.Length && char.IsWhiteSpace(json[index]))
                index++;
        }

        private bool Next(char c)
        {
            SkipSpace();
            if (index < json.Length && json[index] == c)
            {
                index++;
                return true;
            }
            return false;
        }

        private bool ParseValue(out object value)
        {
            value = null;
            SkipSpace();
            if (index >= json.Length)
                return false;
            char c = json[index];
            if (c == '{')
                return ParseObject(out value);
            if (c == '[')
                return ParseArray(out value);
            if (c == '"')
            {
                bool ok = ParseString(out string text);
                value = text;
                return ok;
            }
            // Literals match by their exact letters with nothing checked after them, so trueX
            // reads true and then fails the end check in jsonDecode.
            foreach (var word in new[] { ("true", (object)true), ("false", false), ("null", null) })
            {
                if (string.CompareOrdinal(json, index, word.Item1, 0, word.Item1.Length) == 0)
                {
                    index += word.Item1.Length;
                    value = word.Item2;
                    return true;
                }
            }
            int start = index;
            // Any run of sign, dot, exponent and digit characters is taken, then double.TryParse
            // judges it: 1e3 gives 1000, and a lone - fails. A run of no characters, as before an
            // unknown letter, fails too.
            while (index < json.Length && "+-.eE0123456789".IndexOf(json[index]) >= 0)
                index++;
            bool isNumber = double.TryParse(json.Substring(start, index - start), NumberStyles.Float, CultureInfo.InvariantCulture, out double number);
            value = number;
            return isNumber;
        }

        private bool ParseObject(out object value)
        {
            JsonHashtable table = new JsonHashtable();
            value = table;
            // Steps past the opening brace that ParseValue has already seen.
            index++;
            if (Next('}'))
                return true;
            do
            {
                SkipSpace();
                if (!ParseString(out string key) || !Next(':') || !ParseValue(out object item))
                    return false;
                // A repeated key overwrites the table entry but is added again to ValueList, so
                // the list can hold more values than the table has keys.
                table[key] = item;
                table.ValueList.Add(item);
            } while (Next(','));
            // After the last pair only a closing brace is accepted: in {"a":1,} the loop runs
            // again and ParseString fails on the brace.
            return Next('}');
        }

        private bool ParseArray(out object value)
        {
            ArrayList list = new ArrayList();
            value = list;
            index++;
            if (Next(']'))
                return true;
            do
            {
                if (!ParseValue(out object item))
                    return false;
                list.Add(item);
            } while (Next(','));
            return Next(']');
        }

        private bool ParseString(out string text)
        {
            text = null;
            if (index >= json.Length || json[index] != '"')
                return false;
            StringBuilder sb = new StringBuilder();
            for (index++; index < json.Length; index++)
            {
                char c = json[index];
                if (c == '"')
                {
                    index++;
                    text = sb.ToString();
                    return true;
                }
                if (c == '\\')
                {
                    // A backslash as the last character fails the string.
                    if (++index >= json.Length)
                        return false;
                    c = json[index];
                    // For the simple escapes, the position of the letter in the first list picks
                    // the character at the same position in the second list.
                    int escape = "\"\\/bfnrt".IndexOf(c);
                    if (c == 'u')
                    {
                        if (index + 4 >= json.Length || !int.TryParse(json.Substring(index + 1, 4), NumberStyles.HexNumber, null, out int code))
                            return false;
                        c = (char)code;
                        index += 4;
                    }
                    else if (escape < 0)
                        return false;
                    else
                        c = "\"\\/\b\f\n\r\t"[escape];
                }
                sb.Append(c);
            }
            // Reaching the end of the text without a closing quote fails.
            return false;
        }
    }
}
