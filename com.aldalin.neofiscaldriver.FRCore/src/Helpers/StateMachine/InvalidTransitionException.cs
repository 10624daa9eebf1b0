using System;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Helpers.StateMachine
{
    /// <summary>
    /// Переход из текущего состояния по триггеру не определен
    /// </summary>
    public class InvalidTransitionException : Exception
    {
        public InvalidTransitionException(string message)
            : base(message)
        {
        }
    }
}
