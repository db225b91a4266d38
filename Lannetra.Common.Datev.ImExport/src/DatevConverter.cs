namespace Lannetra.Common.Datev.ImExport
{
    /// <summary>
    /// Class responsible with the conversion of the balance till data.
    /// </summary>
    public class DatevConverter
    {
        /// <summary>
        /// Holds no fields, so separate instances share no state.
        /// </summary>
        public DatevConverter()
        {
        }

        #region Methods
        public void ConvertDataFile()
        {
        }
        #endregion
    }
}
