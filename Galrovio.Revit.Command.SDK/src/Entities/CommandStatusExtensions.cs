/*
 * Turns a CommandStatus into a short Chinese display label. Each listed status has a fixed label,
 * and every other value falls back to one shared label.
 */
namespace Braletor.Galrovio.Revit.Plugin.Entities
{
    internal static class CommandStatusExtensions
    {
        internal static string AsString(this CommandStatus status)
        {
            switch (status)
            {
                case CommandStatus.Failed: return "失败";
                case CommandStatus.Cancelled: return "取消";
                case CommandStatus.Paused: return "暂停";
                case CommandStatus.Restarting: return "重试";
                case CommandStatus.Succeeded: return "成功";
                case CommandStatus.Undoing: return "撤销";
                default: return "未知";
            }
        }
    }
}
