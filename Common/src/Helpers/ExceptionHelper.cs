using System;

namespace Common.Helpers
{
    /// <summary>
    /// Runs an action and hands any exception to the handler given at construction, which may
    /// report it or throw another.
    /// </summary>
    public class ExceptionHelper
    {
        private readonly Action<Exception> _handler;

        public ExceptionHelper(Action<Exception> handler)
        {
            _handler = handler;
        }

        public void Wrap(Action action)
        {
            bool success;
            Wrap(action, out success);
        }

        public void Wrap(Action action, out bool success)
        {
            success = false;
            try
            {
                action();
                success = true;
            }
            catch (Exception ex)
            {
                _handler(ex);
            }
        }

        public T Wrap<T>(Func<T> func, T defaultValue)
        {
            try
            {
                return func();
            }
            catch (Exception ex)
            {
                _handler(ex);
                return defaultValue;
            }
        }
    }
}
