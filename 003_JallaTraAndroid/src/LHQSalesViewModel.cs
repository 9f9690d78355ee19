/*
 * Holds the sport selected on a sales screen. An id found in the manager's
 * PRODUCT_MAIN_ANY_ESPORTS set resolves to premium sport 11; any other id resolves to its own
 * premium sport.
 */
using System;
using Android.OS;
using Android.Renderscripts;
using Android.Widget;
using AndroidX.Lifecycle;
using JallaTra.Core.Models;

namespace JallaTra.Android
{
    public class LHQSalesViewModel : AndroidX.Lifecycle.ViewModel
    {
        public MutableLiveData currentSportId = new MutableLiveData(new Java.Lang.Integer(1));
        public ISport currentSport;
        public LHQSalesViewModel()
        {

        }


        /// <summary>
        /// Resolves the sport and also posts the raw id, so observers receive the id passed in even
        /// when the sport was collapsed to 11.
        /// </summary>
        public void setCurrentSportId(int id)
        {
            if (DataManager.Manager.PRODUCT_MAIN_ANY_ESPORTS.Contains(id))
            {
                currentSport = (Sport)DataManager.Manager.GetPremiumSport(11);
            }
            else
            {
                currentSport = (Sport)DataManager.Manager.GetPremiumSport(id);
            }
            currentSportId.PostValue(new Java.Lang.Integer(id));
        }

        /// <summary>
        /// Only resolves currentSport and leaves currentSportId unchanged, so observers are not
        /// notified.
        /// </summary>
        public void setCurrentSport(int sportId)
        {
            if (DataManager.Manager.PRODUCT_MAIN_ANY_ESPORTS.Contains(sportId))
            {
                currentSport = (Sport)DataManager.Manager.GetPremiumSport(11);
            }
            else
            {
                currentSport = (Sport)DataManager.Manager.GetPremiumSport(sportId);
            }
        }
    }

}
