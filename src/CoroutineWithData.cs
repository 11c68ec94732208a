/*
 * Wraps a Unity coroutine so that its first yielded value of type T, or an exception it throws,
 * can be read later. The extension method starts InternalRoutine and keeps the Unity handle in the
 * wrapper's coroutine field, so callers can yield on it. Value then rethrows the captured
 * exception, or returns the captured value, which is default(T) if none was yielded.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public static class MonoBehaviorExt
{
  public static Coroutine<T> StartCoroutine<T>(this MonoBehaviour obj, IEnumerator coroutine) 
  {
    Coroutine<T> coroutineObj = new Coroutine<T>();
    coroutineObj.coroutine = obj.StartCoroutine(coroutineObj.InternalRoutine(coroutine));
    return coroutineObj;
  }
}
 
public class Coroutine<T>
{
  private T returnVal;
  private Exception e;
 
  public T Value
  {
    get
    {
      if (e != null)
      {
        throw e;
      }
      return returnVal;
    }
  }
 
  public IEnumerator InternalRoutine(IEnumerator coroutine){
    while (true) {
      try
      {
        if (!coroutine.MoveNext())
        {
          break;
        }
      }
      catch (Exception e)
      {
        this.e = e;
        yield break;
      }
 
      object yielded = coroutine.Current;
      // A null or non-T yield is passed through to Unity, while a T yield ends the wrapper, so the
      // inner coroutine is never resumed.
      if (yielded != null && yielded is T)
      {
        returnVal = (T)yielded;
        yield break;
      }
      else
      {
        yield return coroutine.Current;
      }
    }
  }

   public Coroutine coroutine;
}
