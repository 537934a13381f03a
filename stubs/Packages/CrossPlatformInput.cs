// Stand-in for Unity Standard Assets' CrossPlatformInput (the on-screen touch buttons): a button is down
// in the frame after the example presses it through the engine stand-in's Input.
namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        public static bool GetButtonDown(string name) => UnityEngine.Input.GetButtonDown(name);
    }
}
