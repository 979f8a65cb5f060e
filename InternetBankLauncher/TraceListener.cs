/*
 * Text-file trace listener that prefixes each Write call with the current UTC time in RFC1123
 * form.
 */
using System;
using System.Diagnostics;

namespace InternetBankLauncher
{
    class TraceListener : TextWriterTraceListener
    {
        public TraceListener(string fileName) : base(fileName)
        {
            
        }

        public override void Write(string message)
        {
            base.Write(string.Format("{0:r}: {1}", DateTime.UtcNow, message));
        }
    }
}
