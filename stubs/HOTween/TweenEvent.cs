// Stand-in for HOTween's TweenEvent (Holoville.HOTween); not HOTween's code.

namespace Holoville.HOTween
{
	// What a callback with parameters receives: the values given when it was added.
	public class TweenEvent
	{
		readonly object[] _parms;

		internal TweenEvent(object[] parms)
		{
			_parms = parms;
		}

		public object[] parms
		{
			get { return _parms; }
		}
	}
}
