/*
 * Times a span with a Stopwatch from construction until Stop and writes a start line and a stop
 * line, the stop line with elapsed seconds to three decimals, to the console.
 */
using ELLARIO.Utility.Extensions;
using System;
using System.Diagnostics;

namespace ELLARIO.Utility.Diagnostics
{
    public class DebugTimer
    {
        public string Message { get; set; }
        private Stopwatch _stw;

        public DebugTimer(string msg, bool outputStartMessage)
        {

            Message = msg;
            _stw = new Stopwatch();

            if (outputStartMessage)
                Console.WriteLine("Starting {0}".T(Message));
            // The stopwatch starts only after the optional console write, so the write is not part
            // of the timing.
            _stw.Start();
        }

        public DebugTimer(string msg) : this(msg, true)
        {
        }

        public void Stop()
        {
            _stw.Stop();

            // Stop can be called more than once; Elapsed keeps the total of every started span, so
            // a second Start and Stop pair would add to it.
            Console.WriteLine("Stopping {0}: {1:0.000}s".T(Message, _stw.Elapsed.TotalSeconds));
        }
    }
}
