/*
 * Combines all orbit restrictions for one box. CheckRestrictions gives only a push direction per
 * axis. GetCorrectByRestrictions gives the distance to move the box, keeping per axis the largest
 * correction that points away from the guarded side.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ElveTro.Common.UI
{
    public static class UIOrbitRestrictionExtensions
    {
        public static Vector2 CheckRestrictions(this List<UIOrbitRestriction> orbitRestrictions, Vector2 pos, Vector2 size)
        {
            var needOffset = Vector2.zero;

            // The first Left or Right restriction hit fixes x, the first Top or Down hit fixes y,
            // and the loop stops once both are set.
            for (var i = 0; i < orbitRestrictions.Count; i++)
            {
                if (needOffset.x == 0)
                {
                    if (orbitRestrictions[i].orientation == UIOrbitRestriction.Orientation.Left &&
                        orbitRestrictions[i].Contains(pos, size))
                    {
                        // Left pushes toward +x, Right toward -x, Top toward -y and Down toward
                        // +y.
                        needOffset.x = 1;
                    }
                    else if (orbitRestrictions[i].orientation == UIOrbitRestriction.Orientation.Right &&
                             orbitRestrictions[i].Contains(pos, size))
                    {
                        needOffset.x = -1;
                    }
                }

                if (needOffset.y == 0)
                {
                    if (orbitRestrictions[i].orientation == UIOrbitRestriction.Orientation.Top &&
                        orbitRestrictions[i].Contains(pos, size))
                    {
                        needOffset.y = -1;
                    }
                    else if (orbitRestrictions[i].orientation == UIOrbitRestriction.Orientation.Down &&
                             orbitRestrictions[i].Contains(pos, size))
                    {
                        needOffset.y = 1;
                    }
                }

                if (needOffset.x != 0 && needOffset.y != 0)
                    break;
            }

            return needOffset;
        }

        public static Vector2 GetCorrectByRestrictions(this List<UIOrbitRestriction> orbitRestrictions, Vector2 pos, Vector2 size)
        {
            var needOffset = Vector2.zero;

            for (var i = 0; i < orbitRestrictions.Count; i++)
            {
                var cor = orbitRestrictions[i].GetCorrectInterval(pos, size);

                // A restriction counts only when an edge of the box lies inside it on both axes.
                if (cor.x != 0 && cor.y != 0)
                {
                    // Each restriction adjusts only its own axis: Left and Right change x, while
                    // Top and Down change y.
                    if (orbitRestrictions[i].orientation == UIOrbitRestriction.Orientation.Left)
                    {
                        // needOffset starts at 0, so Left keeps only positive shifts and Right
                        // only negative ones. For example, two Left zones giving 5 and 12 leave
                        // 12.
                        if (cor.x > needOffset.x)
                            needOffset.x = cor.x;
                    }
                    else if (orbitRestrictions[i].orientation == UIOrbitRestriction.Orientation.Right)
                    {
                        if (cor.x < needOffset.x)
                            needOffset.x = cor.x;
                    }

                    if (orbitRestrictions[i].orientation == UIOrbitRestriction.Orientation.Top)
                    {
                        // Top accepts only negative y shifts and Down only positive ones, and each
                        // keeps the largest magnitude.
                        if (cor.y < needOffset.y)
                            needOffset.y = cor.y;
                    }
                    else if (orbitRestrictions[i].orientation == UIOrbitRestriction.Orientation.Down)
                    {
                        if (cor.y > needOffset.y)
                            needOffset.y = cor.y;
                    }
                }
            }

            return needOffset;
        }
    }
}
