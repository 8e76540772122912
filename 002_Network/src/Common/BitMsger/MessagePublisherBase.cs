/*
 * Interface of a message publisher with a type id and optional auto-tick.
 */
namespace Common.BitMsger
{
	public interface MessagePublisherBase
	{
		void Tick(float time);
		int GetMessageTypeId();
		bool IsAutoTickMsg();
		void EnableAutoTickMsg(bool enable = true);
	}
}
