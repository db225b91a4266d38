using System;

namespace Lannetra.Common.Datev.ImExport.Utils
{
    /// <summary>
    /// Used to map Datev columns to the property/filed values
    /// </summary>
    /// <seealso cref="System.Attribute" />
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Class | AttributeTargets.Struct)]
    public sealed class ColumnAttribute : Attribute
    {
        /// <summary>
        /// Set once in the constructor and never changed; null or empty is passed through as is.
        /// The attribute may go on fields, classes and structs but not on properties, and at most
        /// once per target.
        /// </summary>
        private readonly string _column;

        /// <summary>
        /// Initializes a new instance of the <see cref="ColumnAttribute"/> class.
        /// </summary>
        /// <param name="column">The column.</param>
        public ColumnAttribute(string column)
        {
            _column = column;
        }

        /// <summary>
        /// Gets the column.
        /// </summary>
        /// <value>
        /// The column.
        /// </value>
        public string Column
        {
            get
            {
                return _column;
            }
        }
    }
}
