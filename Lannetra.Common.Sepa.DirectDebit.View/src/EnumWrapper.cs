namespace Lannetra.Common.Sepa.DirectDebit.View
{
    /// <summary>
    /// One enum value for a combo box or a lookup: its number and the text shown for it.
    /// </summary>
    public struct EnumWrapper
    {
        public EnumWrapper(int id, string name)
            : this()
        {
            Id = id;
            Name = name;
        }

        public int Id { get; private set; }

        public string Name { get; private set; }
    }
}
