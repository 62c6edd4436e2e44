/*
 * Lets a serialized reference read and write a named instance field on another script through
 * reflection. Each get or set looks the field up again by name, public or not. The two subclasses
 * fix T to float and int.
 */
using System;
using System.Reflection;
using UnityEngine;

[Serializable]
public class RemoteField<T>
{
    [SerializeField]
    public MonoBehaviour targetScript; // 目標腳本，可能是 Zombie、Boss 或 Player
    [SerializeField]
    public string fieldName; // 目標欄位名稱，例如 "health"


    /// <summary>
    /// 獲取目標腳本的 FieldInfo 對象。
    /// </summary>
    private FieldInfo GetFieldInfo()
    {
        if (targetScript == null)
        {
            return null;
        }

        Type type = targetScript.GetType();
        // Only instance fields of the script's runtime type are searched; properties are not
        // matched, and an unknown name gives null.
        return type.GetField(fieldName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
    }

    /// <summary>
    /// 與目標腳本欄位的值同步的屬性。直接操作目標變量。
    /// </summary>
    public T Value
    {
        get
        {
            FieldInfo fieldInfo = GetFieldInfo();
            if (fieldInfo != null)
            {
                // 直接返回目標變量的值
                object value = fieldInfo.GetValue(targetScript);
                // For value types the field's type must match T exactly; an int field read as
                // float throws InvalidCastException.
                return (T)value;
            }
            // With no target or no matching field, reads return default(T), which is 0 for
            // numbers, and writes are ignored.
            return default;
        }
        set
        {
            FieldInfo fieldInfo = GetFieldInfo();
            if (fieldInfo != null)
            {
                // 直接設置目標變量的值
                fieldInfo.SetValue(targetScript, value);
            }
        }
    }
}

[Serializable]
public class RemoteFloatHealth : RemoteField<float> { }

[Serializable]
public class RemoteIntHealth : RemoteField<int> { }
