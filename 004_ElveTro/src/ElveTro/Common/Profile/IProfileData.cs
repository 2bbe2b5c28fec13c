/*
 * Profile data modules expose a read-only ModuleName that identifies them.
 */
using UnityEngine;

namespace ElveTro.Common.Profile
{

    public interface IProfileData
    {

        string ModuleName
        {
            get;
        }

    }

}
