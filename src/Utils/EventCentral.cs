/*
 * Lets subclasses raise their own events by name through reflection. The constructor records every
 * non-public instance field of the runtime type whose type derives from Delegate, keyed by field
 * name. RaiseEvent reads that field's current delegate and invokes each handler in its invocation
 * list with the given arguments.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace peldador.Utils 
{
    public abstract class EventCentral 
    {
        private Dictionary<String, FieldInfo> events;
        
        public EventCentral() 
        {
            this.LoadEvents();
        }
        
        private void LoadEvents() 
        {
            events = new Dictionary<String, FieldInfo>();
            Type type = GetType();
            // Private fields declared on base classes are not returned by this call, so their
            // delegates are not registered.
            FieldInfo[] fields = type.GetFields((BindingFlags.Instance | BindingFlags.NonPublic));
		    for (int i = 0; i < fields.Length; i++)
            {
                FieldInfo field = fields[i];
                if (field.FieldType.IsSubclassOf(typeof(Delegate))) 
                {
                    events.Add(field.Name, field);
                }
            }
        }

        public void RaiseEvent(String eventName, params object[] parameters)
        {
            // An unknown name throws KeyNotFoundException. A field with no subscribers is null,
            // and then nothing happens.
            FieldInfo fieldInfo = events[eventName];
            object fieldValue = fieldInfo.GetValue(this);
            MulticastDelegate eventDelegate = fieldValue as MulticastDelegate;
            if (eventDelegate != null)
            {
                var invokeList = eventDelegate.GetInvocationList();
                foreach (Delegate dlg in invokeList)
                {
                    // Reflection wraps a handler's exception in TargetInvocationException, and the
                    // handlers after it are not called.
                    dlg.Method.Invoke(dlg.Target, parameters);
                }
            }
        }

    }
}
