/*
 * Declares a disposable connector whose public Dispose runs the virtual Dispose(bool) with true
 * and then suppresses finalization, along with plain classes that carry XML text, a status number,
 * image bytes with a key or name, and messages with code and severity.
 */
using System;

namespace WelmeTro
{
    public class RAWConnector : IDisposable
    {
        public RAWConnector()
        {
        }

        void dt()
        {
        }

        /// <summary>
        /// The public Dispose passes true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            // Runs after Dispose(true) so the runtime skips finalizing this object; subclasses put
            // release work in their Dispose(bool) override.
            GC.SuppressFinalize(this);
        }
    }

    public class DSXML
    {
        public String xml;
    }

    public class DSStatus
    {
        public int status;
    }


    public class DSImage
    {
	    public int x;
	    public int y;
	    public int w;
	    public int h;
        public Byte[] data;
        public string key;
    }

    public class DSBGImage
    {
        public int w;
        public int h;
        public Byte[] data;
    	public string name;
    }

    public class DSMessage
    {
        public int code;
        public int severity;
        public string data;
    }
}
