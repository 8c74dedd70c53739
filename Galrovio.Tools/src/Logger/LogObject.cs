using System;
using Braletor.Galrovio.Tools.IoC;
using Braletor.Galrovio.Tools.Logger.Interfaces;

namespace Braletor.Galrovio.Tools.Logger
{
    /// <summary>
    /// Base of the classes that log under their own type and read services from the container.
    /// </summary>
    public abstract class LogObject : ContainerObject
    {
        private ILog _log;

        protected ILog Log => _log ?? (_log = LogManager.Manager.GetLogger(GetType()));

        public void Error(Exception exception)
        {
            Log.Error(exception?.ToString());
        }

        public void Error(string message)
        {
            Log.Error(message);
        }

        public void Info(string message)
        {
            Log.Info(message);
        }

        public void Debug(string message)
        {
            Log.Debug(message);
        }
    }
}
