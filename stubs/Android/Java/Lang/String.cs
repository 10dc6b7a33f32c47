// Stands in for Java.Lang.String: a Java string wrapping a .NET string; equal to any Java string of the same text.
namespace Java.Lang
{
    public sealed class String : Object, ICharSequence
    {
        private readonly string value;

        public String(string value) { this.value = value; }

        public override string ToString() => value;

        public override bool Equals(object obj) => obj is String other && other.value == value;

        public override int GetHashCode() => value.GetHashCode();
    }
}
