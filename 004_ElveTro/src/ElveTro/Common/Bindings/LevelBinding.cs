/*
 * Binding tied to one scene name; Destroy unbinds it, removes it from the Bindings component on
 * the same GameObject, then removes the component.
 */
using ElveTro.Gameplay;

namespace ElveTro.Common.Bindings
{
  public abstract class LevelBinding : Binding
  {
    public abstract string LevelKey { get; }
    public abstract void Unbind();

    protected override void Destroy()
    {
      Unbind();

      this.GetComponent<Bindings>().RemoveLevelBuinding(this);
      base.Destroy();
    }
  }
}
