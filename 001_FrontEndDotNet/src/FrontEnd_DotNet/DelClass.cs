/*
 * Declares delegate signatures for callbacks that take a bool, no arguments, a string and a bool,
 * or a string.
 */
namespace FrontEnd_DotNet
{
	public class DelClass
	{
		public delegate void BoolDelegate (bool arg);

		public delegate void NoArgsDelegate ();

		public delegate void StringBoolDelegate (string str, bool flag);

		public delegate void StringDelegate (string str);
	}
}
