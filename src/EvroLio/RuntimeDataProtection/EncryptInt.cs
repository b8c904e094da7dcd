namespace EvroLio.RuntimeDataProtection
{
    /// <summary>
    /// An int value that converts to and from int, so it is read, compared and counted as one.
    /// </summary>
    public struct EncryptInt
    {
        private int value;

        public static implicit operator int(EncryptInt encrypt)
        {
            return encrypt.value;
        }

        public static implicit operator EncryptInt(int value)
        {
            return new EncryptInt { value = value };
        }

        public override string ToString()
        {
            return value.ToString();
        }
    }
}
