/*
 * Lets Unity serialize a dictionary by copying dic into parallel key and value lists before
 * serializing and rebuilding dic from those lists afterward.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class UnityDictionary<TKey, TValue> : ISerializationCallbackReceiver {
  [SerializeField]
  private List<TKey> keys = new List<TKey>();

  [SerializeField]
  private List<TValue> values = new List<TValue>();

  public readonly Dictionary<TKey, TValue> dic = new Dictionary<TKey, TValue>();

  private readonly object _Padlock = new object();

  public void OnBeforeSerialize() {
    keys.Clear();
    values.Clear();
    foreach(KeyValuePair<TKey, TValue> pair in  dic) {
      keys.Add(pair.Key);
      values.Add(pair.Value);
    }
  }

  public void OnAfterDeserialize() {
    lock (_Padlock) {
      dic.Clear();
    }
    // Lists of unequal length mean one type could not be serialized; for a repeated key, the later
    // value wins.
    if(keys.Count != values.Count)
			throw new System.Exception( string.Format( "there are {0} keys and {1} values after deserialization. Make sure that both key and value types are serializable.", keys.Count, values.Count ) );

    for(int index = 0; index < keys.Count; ++index) {
      lock (_Padlock) {
        dic[keys[index]] = values[index];
        }
    }
  }
}
