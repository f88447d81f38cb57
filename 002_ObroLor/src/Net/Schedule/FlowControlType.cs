/*
 * Names two flow kinds: Commnad has the value 0 and Stream the value 1, by declaration order.
 */
namespace ObroLor.Net.Schedule
{
	public enum FlowControlType
	{
		Commnad,
		Stream
	}
}
