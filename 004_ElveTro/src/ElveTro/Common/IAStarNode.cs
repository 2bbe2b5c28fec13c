/*
 * Self-referencing generic, so FromNode returns the implementing node type; F has only a getter,
 * so each implementer derives it.
 */
using UnityEngine;

namespace ElveTro.Common
{
    public interface IAStarNode<T> where T : IAStarNode<T>
    {
        float H
        {
            get;
            set;
        }

        float G
        {
            get;
            set;
        }

        float F
        {
            get;
        }

        T FromNode
        {
            get;
            set;
        }
    }
}
