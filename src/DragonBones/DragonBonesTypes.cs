/*
 * Declares DragonBones' shared enums, interfaces and listener delegate. The proxy and dispatcher
 * interfaces tie a Unity-side object to an Armature and its Animation, with listeners keyed by a
 * string event type.
 */
using System.Collections.Generic;

namespace DragonBones {
    public enum ActionType {
        Play = 0,
        Frame = 10,
        Sound = 11,
    }

    public enum AnimationFadeOutMode {
        None = 0,
        SameLayer = 1,
        SameGroup = 2,
        SameLayerAndGroup = 3,
        All = 4,
        Single = 5,
    }

    /// <summary>
    /// -1 marks "no type", leaving 0 for the first real one; BoundingBoxType and DisplayType follow
    /// the same pattern.
    /// </summary>
    public enum ArmatureType {
        None = -1,
        Armature = 0,
        MovieClip = 1,
        Stage = 2,
    }

    public enum BlendMode {
        Normal = 0,
        Add = 1,
        Alpha = 2,
        Darken = 3,
        Difference = 4,
        Erase = 5,
        HardLight = 6,
        Invert = 7,
        Layer = 8,
        Lighten = 9,
        Multiply = 10,
        Overlay = 11,
        Screen = 12,
        Subtract = 13,
    }

    public enum BoundingBoxType {
        None = -1,
        Rectangle = 0,
        Ellipse = 1,
        Polygon = 2,
    }

    /// <summary>
    /// Groups the slots merged into one mesh: the slot that carries the result, the CombineInstance
    /// entries Unity merges, and the slots taken in.
    /// </summary>
    public struct CombineMeshInfo {
        public UnitySlot proxySlot;
        public List<UnityEngine.CombineInstance> combines;
        public List<UnitySlot> slots;
    }

    public enum DisplayType {
        None = -1,
        Image = 0,
        Armature = 1,
        Mesh = 2,
        BoundingBox = 3,
        Path = 4,
    }

    /// <summary>
    /// An object that a WorldClock advances by calling AdvanceTime with the elapsed time; the clock
    /// property links back to that clock.
    /// </summary>
    public interface IAnimatable {
        void AdvanceTime(float passedTime);
        WorldClock clock {
            get;
            set;
        }
    }

    /// <summary>
    /// Binds an Armature to a proxy object that also dispatches its events. DBInit receives the
    /// armature, and the flag passed to Dispose covers the proxy as well.
    /// </summary>
    public interface IArmatureProxy : IEventDispatcher<EventObject> {
        void DBInit(Armature armature);
        void DBClear();
        void DBUpdate();
        void Dispose(bool disposeProxy);
        Armature armature {
            get;
        }
        Animation animation {
            get;
        }
    }

    public interface IEventDispatcher<T> {
        bool HasDBEventListener(string type);
        void DispatchDBEvent(string type, T eventObject);
        void AddDBEventListener(string type, ListenerDelegate<T> listener);
        void RemoveDBEventListener(string type, ListenerDelegate<T> listener);
    }

    /// <summary>
    /// Listeners receive the event type string along with the payload, so one delegate can serve
    /// several types.
    /// </summary>
    public delegate void ListenerDelegate<T>(string type, T eventObject);

    public enum OffsetMode {
        None = 0,
        Additive = 1,
        Override = 2,
    }

    /// <summary>
    /// Values are powers of two, so codes combine with bitwise OR. A point left of and above the
    /// area is Left | Top = 5, and 0 means inside.
    /// </summary>
    internal enum OutCode {
        InSide = 0,
        Left = 1,
        Right = 2,
        Top = 4,
        Bottom = 8,
    }

    public enum SortingMode {
        SortByZ = 0,
        SortByOrder = 1,
    }

    /// <summary>
    /// Numbered in groups of ten: armature-level timelines at 0 and 1, bones from 10, slots from
    /// 20, IK from 30, and animation-level from 40.
    /// </summary>
    public enum TimelineType {
        Action = 0,
        ZOrder = 1,
        BoneAll = 10,
        BoneTranslate = 11,
        BoneRotate = 12,
        BoneScale = 13,
        SlotDisplay = 20,
        SlotColor = 21,
        SlotDeform = 22,
        IKConstraint = 30,
        AnimationTime = 40,
        AnimationWeight = 41,
    }

    internal enum TweenState {
        None = 0,
        Once = 1,
        Always = 2,
    }

    public enum TweenType {
        None = 0,
        Line = 1,
        Curve = 2,
        QuadIn = 3,
        QuadOut = 4,
        QuadInOut = 5,
    }
}
