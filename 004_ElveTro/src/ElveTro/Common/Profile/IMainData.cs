/*
 * Contract for data modules, each identified by a read-only ModuleName.
 */
namespace ElveTro.Common.Profile
{

    public interface IMainData
    {

        string ModuleName
        {
            get;
        }
    }

}
