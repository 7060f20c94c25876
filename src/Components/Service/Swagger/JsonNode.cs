/*
 * Builds indented JSON-like text from named values that are added through chained SetProperty
 * calls. ToString writes each property at three spaces per nesting level, writes non-string
 * enumerables as bracketed arrays with one element per line, and omits null values. The indent
 * depth lives in the static _increment, which all instances share. A nested JsonNode value is
 * printed through its own ToString while the parent's depth is raised, so it lands one level
 * deeper.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Assets.Scripts.Components.Service.Swagger
{
    public class JsonNode
    {
        private readonly Dictionary<string, object> _properties = new Dictionary<string, object>();
        /// <summary>
        /// Static nesting depth, raised on entering ToString and lowered on leaving it; it returns
        /// to its earlier value only if every ToString call completes.
        /// </summary>
        private static int _increment;

        public JsonNode SetProperty<T>(string name, T obj)
        {
            // Dictionary.Add throws on a repeated name, so each property can be set once.
            _properties.Add(name, obj);
            return this;
        }

        private string PrintValue(object value)
        {
            if (value is bool)
            {
                return (bool)value ? "true" : "false";
            }

            // Strings are wrapped in double quotes as they are; other values, including nested
            // nodes, use their own ToString.
            return value is string ? "\"" + value + "\"" : value.ToString();
        }

        public override string ToString()
        {
            var resultBuilder = new StringBuilder();

            resultBuilder.Append("{\n");
            
            _increment++;

            var i = 0;
            foreach (var entry in _properties)
            {
                resultBuilder.Append(new string(' ', 3 * _increment));
                
                if (entry.Value is IEnumerable && !(entry.Value is string))
                {
                    var enumerable = entry.Value as IEnumerable;
                    var closingIndent = new string(' ', 3 * _increment);

                    _increment++;

                    // For key "tags" holding {"a","b"} at depth 1, this writes "tags": [ followed
                    // by "a" and "b" on separate lines at six spaces, with the closing bracket at
                    // three spaces.
                    resultBuilder.AppendFormat("\"{0}\": [\n{1}\n{2}]", entry.Key, string.Join(",\n", enumerable.Cast<object>().Select(k => new string(' ', 3 * _increment) + PrintValue(k)).ToArray()), closingIndent);

                    _increment--;
                }
                else
                {
                    // A null value writes nothing, but i still advances so the comma lookahead
                    // below stays aligned with the dictionary position.
                    if (entry.Value == null)
                    {
                        i++;
                        continue;
                    }

                    resultBuilder.AppendFormat("\"{0}\": {1}", entry.Key, PrintValue(entry.Value));
                }
                
                // A comma is added only if some later property is non-null, so for a=1, b=null the
                // line for a gets no trailing comma.
                if (_properties.Skip(i + 1).Any(p => p.Value != null))
                {
                    resultBuilder.Append(",");
                }

                resultBuilder.Append("\n");
                
                i++;
            }
            
            _increment--;
            
            // The closing brace uses the depth after the decrement, which lines it up with the
            // parent's property line.
            resultBuilder.Append(new string(' ', 3 * _increment));
            
            resultBuilder.Append("}");

            return resultBuilder.ToString();
        }
    }
}
