/*
 * Abstract component base: subclasses implement Bind, and Destroy removes only this component, not
 * its GameObject.
 */
using UnityEngine;

namespace ElveTro.Common.Bindings
{
  public abstract class Binding : MonoBehaviour
  {
    public abstract void Bind();

    protected virtual void Destroy()
    {     
      Object.Destroy(this);
    }    
  }
}
