/*
 * Returns the first attribute of type T declared on an enum value's field, or null when there is
 * none.
 */
using System;
using System.Reflection;

namespace peldador.Utils 
{
    public static class EnumExtensions 
	{

        public static T GetAttribute<T>(this Enum value) where T:Attribute
        {
            Type type = value.GetType();
            // The lookup goes by the value's name, so a value with no single named member, such as
            // combined flags, leaves the array empty and the indexing below throws.
            MemberInfo[] memberInfo = type.GetMember(value.ToString());
            var attributes = memberInfo[0].GetCustomAttributes(typeof (T), false);
            
            if (attributes.Length > 0)
            {
                return (T) attributes[0];
            }

            return (T)(object)null;
       }

	}
}
