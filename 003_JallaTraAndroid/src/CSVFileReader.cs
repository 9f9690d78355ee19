/*
 * Reads a stream line by line to its end through a Java BufferedReader and joins the lines into
 * one buffer with no separators between them. A read error is rethrown as a Java RuntimeException,
 * and the stream is closed in the finally block whether or not reading succeeded.
 */
using System.IO;

namespace JallaTra.Android
{
    public class CSVFileReader
    {
        private Stream inputStream;

        public CSVFileReader(Stream inputStream)
        {
            this.inputStream = inputStream;
        }

        public void read()
        {
            Java.Lang.StringBuilder everything = new Java.Lang.StringBuilder();
            Java.IO.BufferedReader reader = new Java.IO.BufferedReader(new Java.IO.InputStreamReader(inputStream));
            try
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    everything.Append(line);
                }
            }
            catch (Java.IO.IOException e)
            {
                throw new Java.Lang.RuntimeException("Error in reading CSV file: " + e);
            }
            finally
            {
                try
                {
                    // Closing here makes this reader the owner of the stream, so the caller cannot
                    // use it after read(). A failure while closing is thrown from finally and
                    // replaces any read error that was already being thrown.
                    inputStream.Close();
                }
                catch (Java.IO.IOException closeException)
                {
                    throw new Java.Lang.RuntimeException("Error while closing input stream: " + closeException);
                }
            }
        }
    }
}
