/*
 * Empty MonoBehaviour in the Survey namespace with no members.
 */
using UnityEngine;

namespace ElveTro.Survey
{
    using Common.Helpers;
    using UI;
    using Gameplay;
    using Level;
    using Common.Generic;

    public class SurveyShowBrowser : MonoBehaviour
    {

    }
}
