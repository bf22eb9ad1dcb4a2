using System;
using System.Runtime.InteropServices;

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
        /// The flag is marshalled as a one-byte boolean; the public Dispose passes true.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool h)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            // Called after cleanup so the garbage collector skips finalizing this object.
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
    };

    public class DSBGImage
    {
        public int w;
        public int h;
        public Byte[] data;
    	public string name;
    };

    public class DSMessage
    {
        public int code;
        public int severity;
        public string data;
    };
}
