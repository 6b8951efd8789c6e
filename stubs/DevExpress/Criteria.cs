// Stand-in for the ORM's criteria language: the equality of a property path with a value, parsed from the two
// forms the module writes: [Prop] = 'text' and Prop = 123.
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace DevExpress.Data.Filtering
{
    public abstract class CriteriaOperator
    {
        static readonly Regex form = new Regex(@"^\s*\[?(?<prop>[\w.]+)\]?\s*=\s*(?:'(?<text>(?:[^']|'')*)'|(?<number>-?\d+(?:\.\d+)?))\s*$");

        public static CriteriaOperator Parse(string criteria)
        {
            Match m = form.Match(criteria);
            // Only an equality of a property path with a quoted text or a number parses here, and
            // anything else throws ArgumentException; the library's Parse accepts the whole
            // criteria language.
            if (!m.Success) throw new ArgumentException("Criteria not supported by the stand-in: " + criteria);
            if (m.Groups["text"].Success) return new BinaryOperator(m.Groups["prop"].Value, m.Groups["text"].Value.Replace("''", "'"));
            return new BinaryOperator(m.Groups["prop"].Value, decimal.Parse(m.Groups["number"].Value, CultureInfo.InvariantCulture));
        }

        /// <summary>Whether the object meets the criteria.</summary>
        public abstract bool Fit(object obj);
    }

    public class BinaryOperator : CriteriaOperator
    {
        public BinaryOperator(string propertyName, object value)
        {
            PropertyName = propertyName;
            Value = value;
        }

        public string PropertyName { get; private set; }
        public object Value { get; private set; }

        public override bool Fit(object obj)
        {
            object current = obj;
            foreach (string part in PropertyName.Split('.'))
            {
                if (current == null) return Value == null;
                current = current.GetType().GetProperty(part).GetValue(current, null);
            }
            if (current == null || Value == null) return current == Value;
            if (current is IConvertible && !(current is string) && Value is IConvertible && !(Value is string))
                return Convert.ToDecimal(current, CultureInfo.InvariantCulture) == Convert.ToDecimal(Value, CultureInfo.InvariantCulture);
            return Equals(current, Value);
        }

        public override string ToString()
        {
            return PropertyName + " = " + (Value is string ? "'" + Value + "'" : Convert.ToString(Value, CultureInfo.InvariantCulture));
        }
    }
}
