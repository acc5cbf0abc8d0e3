// Stand-in for the two pieces of Unity's Standard Assets that the scripts use: the on-screen
// joystick's axes and the enemies' AI controller, reduced to what the scripts read and set.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        internal static readonly Dictionary<string, float> axes = new();

        /// <summary>Set by the on-screen joystick, that is the start.</summary>
        public static void SetAxis(string name, float value) => axes[name] = value;

        public static float GetAxis(string name) => axes.GetValueOrDefault(name);
    }
}

namespace UnityStandardAssets.Characters.ThirdPerson
{
    public class AICharacterControl : MonoBehaviour
    {
        public bool killed;
    }
}
