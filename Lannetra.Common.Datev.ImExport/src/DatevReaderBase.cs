namespace Lannetra.Common.Datev.ImExport
{
    /// <summary>
    /// Each format supplies its own parsing for every line type. The base class only keeps the
    /// source path.
    /// </summary>
    public abstract class DatevReaderBase : IDatevReader
    {
        /// <summary>
        /// Provide the file path for the source file
        /// </summary>
        private string _dataPath;

        /// <summary>
        /// Read and return the next header in the source file
        /// </summary>
        /// <param name="line">Source line from file, with all values from header, separated by ";"</param>
        /// <returns>Datev header object</returns>
        public abstract DatevHeader ReadNextHeader(string line);

        /// <summary>
        /// Read and return a booking record from the source file
        /// </summary>
        /// <param name="line">Source line from file, with all values from a booking, separated by ";"</param>
        public abstract DatevBookingRecord ReadNextBooking(string line);

        /// <summary>
        /// Read and return a personal account record from the source file
        /// </summary>
        /// <param name="line">Source line from file, with all values from a personal account, separated by ";"</param>
        public abstract DatevPersonalAccountRecord ReadNextAccount(string line);
        
        /// <summary>
        /// Read and return an impersonal account record from the source file
        /// </summary>
        /// <param name="line">Source line from file, with all values from an impersonal account, separated by ";"</param>
        public abstract DatevImpersonalAccountRecord ReadNextImpersonalAccount(string line);

        /// <summary>
        /// The path is stored but not used by the shown members. Each line is handed to the Read
        /// methods by the caller.
        /// </summary>
        protected DatevReaderBase(string dataPath)
        {
            _dataPath = dataPath;
        }
    }
}
