/*
 * Interface that turns control commands into action commands and hears their state changes.
 */
namespace PelroTo
{
    public interface IActionCmdTranslator
    {
        bool ActionCmd_Translate(ActionCmd action, CtrCmd cmd);
        void ActionCmd_StateChange(ActionCmd action, ActionCmdState state);
    }
}
