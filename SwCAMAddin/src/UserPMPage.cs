using System;

namespace PRIRALIA.SwCAMAddin
{
    /// <summary>
    /// The add-in's property manager page, made by SwAddin.AddPMP and dropped by RemovePMP.
    /// </summary>
    public class UserPMPage
    {
        SwAddin userAddin;

        //----------------------------------------------------------
        // Constructor
        public UserPMPage(SwAddin addin)
        {
            userAddin = addin;
        }
    }
}
