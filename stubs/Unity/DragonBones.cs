/*
 * Stand-in for DragonBones' Unity runtime (DragonBones): an armature component that keeps the
 * animation it was told to play, and the types src/DragonBones/DragonBonesTypes.cs names.
 */
using UnityEngine;

namespace DragonBones
{
    public class Animation
    {
        public string lastAnimationName;
        public bool isPlaying;

        /// <summary>Plays the named animation, or with null resumes the last one.</summary>
        public void Play(string animationName = null, int playTimes = -1)
        {
            lastAnimationName = animationName ?? lastAnimationName;
            isPlaying = true;
        }

        public void Stop(string animationName)
        {
            isPlaying = false;
        }
    }

    public class UnityArmatureComponent : MonoBehaviour, IShown
    {
        public readonly Animation animation = new Animation();

        string IShown.Shown()
        {
            return animation.lastAnimationName == null ? null : "{" + animation.lastAnimationName + (animation.isPlaying ? "}" : ", stopped}");
        }
    }

    public class Armature
    {
    }

    public class WorldClock
    {
    }

    public class UnitySlot
    {
    }

    public class EventObject
    {
    }
}
