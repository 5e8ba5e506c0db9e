// Stand-in for InControl, an outside input library that no registry serves: the InputDevice type only; nothing of it is called.
namespace InControl
{
	public class InputDevice { }
}
