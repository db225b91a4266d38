/*
 * Reads a DATEV import file line by line and turns each line into a header, account or booking
 * object. The IDatevReader that does the parsing is chosen from the format in the constructor.
 * Each Read method is a lazy iterator: the existence check, file opening and parsing run only when
 * enumeration starts, and each new enumeration reopens the file from its first line. The first
 * line always goes to ReadNextHeader before any record, and a second line holding column titles is
 * skipped. Every sequence ends with one null element after the records, which callers can use as
 * the end mark.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Lannetra.Common.Datev.ImExport.Processing;

namespace Lannetra.Common.Datev.ImExport
{
    /// <summary>
    /// This class is responsible for Datev imports.
    /// </summary>
	public class DatevImport
	{
        private readonly IDatevReader _reader;
        private readonly DatevFormat _format;
        private readonly string _path;

        /// <summary>
        /// Datev importer constructor
        /// </summary>
        /// <param name="dataFormat">Format can be KNE/OBE/ASCII</param>
        public DatevImport(DatevFormat dataFormat, string dataPath)
        {
            _format = dataFormat;
            _path = dataPath;

            // Only Obe, Kne and Ascii assign _reader. Any other DatevFormat value leaves it null,
            // so the first ReadNext call in a Read method throws NullReferenceException.
            switch (_format)
            {                
                case DatevFormat.Obe:
                    _reader = new DatevOBEReader(_path);
                    break;
                case DatevFormat.Kne:
                    _reader = new DatevKNEReader(_path);
                    break;
                case DatevFormat.Ascii:
                    _reader = new DatevASCIIReader(_path);
                    break;
            }
        }

        public IEnumerable<DatevHeader> ReadHeader()
        {
            // Runs at the first MoveNext, not when ReadHeader is called, because the method is an
            // iterator.
            if (!File.Exists(_path))
            {
                throw new FileNotFoundException(_path);
            }
            // The file is decoded with the ANSI code page of the de-DE culture rather than
            // StreamReader's default UTF-8.
            var provider = new CultureInfo("de-DE");
            var ansi = provider.TextInfo.ANSICodePage;
            var encg = System.Text.Encoding.GetEncoding(ansi);

            using (var reader = new StreamReader(_path, encg))
            {
                DatevHeader result = null;
                //First line is almost always Datev Header
                var line = reader.ReadLine();
                // An empty file gives no first line and throws here, during enumeration.
                if (line == null)
                {
                    throw new EndOfStreamException("Invalid import file!");
                }

                result = _reader.ReadNextHeader(line);

                // Only the first line is read, so the sequence is this header followed by the
                // trailing null.
                yield return result;
            }

            yield return null;
        }

        public IEnumerable<DatevPersonalAccountRecord> ReadAccount()
        {
            if (!File.Exists(_path))
            {
                throw new FileNotFoundException(_path);
            }

            var provider = new CultureInfo("de-DE");
            var ansi = provider.TextInfo.ANSICodePage;
            var encg = System.Text.Encoding.GetEncoding(ansi);

            using (var reader = new StreamReader(_path, encg))
            {
                DatevPersonalAccountRecord booking = null;
                //First, the header line: the reader takes the version and booking period from it
                var line = reader.ReadLine();
                if (line == null)
                {
                    throw new EndOfStreamException("Invalid import file!");
                }
                _reader.ReadNextHeader(line);

                //Get just the header, as the personal record
                line = reader.ReadLine();
                // A file with a header but no second line throws, even though it would simply hold
                // zero records.
                if (line == null)
                {
                    throw new EndOfStreamException("Invalid import file!");
                }
                // Quotes are removed from the second line only for the column-title check; a data
                // line is parsed with its quotes, like the later lines.
                var lineAsList = line.Replace("\"", "").Split(';').ToList();
                // Split always yields at least one element, so index 0 exists. A title row
                // "Konto";"Name" becomes [Konto, Name] and is skipped, while an empty second line
                // gives [""] and is passed to ReadNextAccount.
                if (lineAsList[0] != "Konto")
                {
                    booking = _reader.ReadNextAccount(line);
                    yield return booking;
                }

                // Every remaining line, empty ones included, is handed to the reader, and its
                // result is yielded as it is.
                while ((line = reader.ReadLine()) != null)
                {
                    booking = _reader.ReadNextAccount(line);
                    yield return booking;
                }
            }

            // Yielded after the using block has closed the file. It marks the end for callers that
            // fetch records by index.
            yield return null;
        }

        public IEnumerable<DatevImpersonalAccountRecord> ReadImpersonalAccount()
        {
            if (!File.Exists(_path))
            {
                throw new FileNotFoundException(_path);
            }

            var provider = new CultureInfo("de-DE");
            var ansi = provider.TextInfo.ANSICodePage;
            var encg = System.Text.Encoding.GetEncoding(ansi);

            using (var reader = new StreamReader(_path, encg))
            {
                DatevImpersonalAccountRecord booking = null;
                //First, the header line: the reader takes the version and booking period from it
                var line = reader.ReadLine();
                if (line == null)
                {
                    throw new EndOfStreamException("Invalid import file!");
                }
                _reader.ReadNextHeader(line);

                //Get just the header, as the account record
                line = reader.ReadLine();
                if (line == null)
                {
                    throw new EndOfStreamException("Invalid import file!");
                }
                var lineAsList = line.Replace("\"", "").Split(';').ToList();
                // Impersonal accounts are recognised by the same "Konto" title as personal
                // accounts.
                if (lineAsList[0] != "Konto")
                {
                    booking = _reader.ReadNextImpersonalAccount(line);
                    yield return booking;
                }

                while ((line = reader.ReadLine()) != null)
                {
                    booking = _reader.ReadNextImpersonalAccount(line);
                    yield return booking;
                }
            }

            yield return null;
        }

        public IEnumerable<DatevBookingRecord> ReadBooking()
        {
            if (!File.Exists(_path))
            {
                throw new FileNotFoundException(_path);
            }

            var provider = new CultureInfo("de-DE");
            var ansi = provider.TextInfo.ANSICodePage;
            var encg = System.Text.Encoding.GetEncoding(ansi);
            
            using (var reader = new StreamReader(_path, encg))
            {
                DatevBookingRecord booking = null;
                //First, the header line: the reader takes the version and booking period from it
                var line = reader.ReadLine();
                if (line == null)
                {
                    throw new EndOfStreamException("Invalid import file!");
                }
                _reader.ReadNextHeader(line);

                //Get just the header, as the booking record
                line = reader.ReadLine();
                if (line == null)
                {
                    throw new EndOfStreamException("Invalid import file!");
                }
                var lineAsList = line.Replace("\"", "").Split(';').ToList();
                // Bookings use a different first column title. A title row spelled any other way
                // is parsed as a booking.
                if (lineAsList[0] != "Umsatz (ohne Soll/Haben-Kz)")
                {
                    booking =_reader.ReadNextBooking(line);
                    yield return booking;
                }

                while ((line = reader.ReadLine()) != null)
                {
                    booking = _reader.ReadNextBooking(line);
                    yield return booking;
                }
            }

            yield return null;
        }
    }
}
