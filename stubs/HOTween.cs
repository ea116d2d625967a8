// Stand-in for the HOTween tweening library (Holoville.HOTween): only the Init call the scripts make.
namespace Holoville.HOTween
{
	public static class HOTween
	{
		public static void Init(bool p_permanentInstance, bool p_renameInstanceToCountTweens, bool p_allowOverloading)
		{
		}
	}
}
