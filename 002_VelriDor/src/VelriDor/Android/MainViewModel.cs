using AndroidX.Lifecycle;
using JallaTra.Core.Models;

namespace VelriDor.Android
{
    public class MainViewModel : AndroidX.Lifecycle.ViewModel
    {

        public MutableLiveData userLiveData = new MutableLiveData();

        public void SetUser()
        {
            var user = new User
            {
                user = DataManager.Manager.thisUser
            };
            userLiveData.PostValue(user);
        }


        public UserObject GetUser()
        {
            return (userLiveData.Value as User)?.user;
        }
    }
}
