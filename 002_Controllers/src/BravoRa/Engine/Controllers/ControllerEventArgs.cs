/*
 * Event-argument types that carry one input reading (a Vector2, float, int, bool or nothing) from
 * the control classes to their handlers. Each one also keeps the argObjects list passed down from
 * Controller.Update. Because List is a reference type, the field points at the caller's list
 * itself, not at a copy.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace BravoRa.Engine.Controllers
{
    //Vector2, float, int, bool, or none
    public class ControllerVec2EventArgs : EventArgs
    {
        /// <summary>
        /// The reading is readonly, so once the args are built, a handler can read it but cannot
        /// replace it.
        /// </summary>
        public readonly Vector2 value;
        private List<object> objects;

        public ControllerVec2EventArgs(Vector2 controlValue, ref List<object> argObjects)
        {
            this.value = controlValue;
            this.objects = argObjects;
        }
    }

    public class ControllerFloatEventArgs : EventArgs
    {
        public readonly float value;
        private List<object> objects;

        public ControllerFloatEventArgs(float controlValue, ref List<object> argObjects)
        {
            this.value = controlValue;
            this.objects = argObjects;
        }
    }

    public class ControllerIntEventArgs : EventArgs
    {
        public readonly int value;
        private List<object> objects;

        public ControllerIntEventArgs(int controlValue, ref List<object> argObjects)
        {
            this.value = controlValue;
            this.objects = argObjects;
        }
    }

    public class ControllerBoolEventArgs : EventArgs
    {
        public readonly bool value;
        private List<object> objects;

        public ControllerBoolEventArgs(bool controlValue, ref List<object> argObjects)
        {
            this.value = controlValue;
            this.objects = argObjects;
        }
    }

    public class ControllerVoidEventArgs : EventArgs
    {
        private List<object> objects;
    
        /// <summary>
        /// This variant carries no reading; it only holds the shared list for events that need no
        /// value.
        /// </summary>
        public ControllerVoidEventArgs(ref List<object> argObjects)
        {
            this.objects = argObjects;
        }
    }
}
