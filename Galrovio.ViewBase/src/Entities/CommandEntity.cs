using System.Windows.Input;

namespace Braletor.Galrovio.UI.Entities
{
    /// <summary>
    /// 命令及其运行的上下文
    /// </summary>
    public class CommandEntity
    {
        public CommandEntity(ICommand command)
        {
            Command = command;
        }

        public ICommand Command { get; }

        /// <summary>
        /// The object the command works in (for example the view model that shows it).
        /// </summary>
        public object Context { get; set; }
    }
}
