/*
 * Callback signature receiving a type string and a MonoBehaviour.
 */
using UnityEngine;

public delegate void ObjectLoaded(string type, MonoBehaviour script);
