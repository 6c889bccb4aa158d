/*
 * Models log entries as an abstract base that holds message text set once through a derived
 * constructor, with each subclass supplying a fixed lowercase Type string: warning, info or debug.
 */
using System.Windows;

namespace Dallatix.Scripting.RPCSupport
{
    public abstract class LogMessage
    {
        /// <summary>
        /// Each subclass returns a constant, so this value depends only on the concrete type and
        /// never on the message.
        /// </summary>
        public abstract string Type
        {
            get;
        }

        private string _message;

        public string Message
        {
            get
            {
                return _message;
            }
        }

        /// <summary>
        /// Protected, so only subclasses can create an entry; the message is stored as given,
        /// including null.
        /// </summary>
        protected LogMessage(string message)
        {
            _message = message;
        }
    }

    public class WarningMessage : LogMessage
    {
        public WarningMessage(string message) : base(message)
        {

        }
        public override string Type
        {

            get
            {
                return "warning";
            }
        }

    }

    public class InfoMessage : LogMessage
    {

        public InfoMessage(string message) : base(message)
        {

        }

        public override string Type
        {

            get
            {
                return "info";
            }
        }

    }


    public class DebugMessage : LogMessage
    {

        public DebugMessage(string message) : base(message)
        {

        }

        public override string Type
        {

            get
            {
                return "debug";
            }
        }

    }
}
