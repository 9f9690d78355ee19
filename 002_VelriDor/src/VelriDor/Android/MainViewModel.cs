/*
 * Wraps the current DataManager user in a User and posts it to LiveData; GetUser unwraps it,
 * giving null when nothing is set yet.
 */
using AndroidX.Lifecycle;
using JallaTra.Core.Models;

namespace VelriDor.Android
{
    public class MainViewModel : AndroidX.Lifecycle.ViewModel
    {

        public MutableLiveData userLiveData = new MutableLiveData();

        public void SetUser()
        {
            userLiveData.PostValue(new User
            {
                user = DataManager.Manager.thisUser
            });
        }


        public UserObject GetUser()
        {
            return (userLiveData.Value as User)?.user;
        }
    }
}
