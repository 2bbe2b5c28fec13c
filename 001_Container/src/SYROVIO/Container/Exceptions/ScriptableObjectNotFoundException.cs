/*
 * Signals that no loaded container object matches a requested type; the message appends the given
 * name.
 */
using System;

namespace SYROVIO.Container.Exceptions
{
    public class ScriptableObjectNotFoundException : Exception
    {
        public ScriptableObjectNotFoundException(string name) : base("Not found Scriptable Object with name: " + name) { }
    }
}
