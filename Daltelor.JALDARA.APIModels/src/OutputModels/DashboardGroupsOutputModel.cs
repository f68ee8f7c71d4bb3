/*
 * Pairs a dashboard group id with its description, both stored through SetProperty from
 * BindableBase.
 */
using System;
using Daltelor.MCore.ViewModels;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class DashboardGroupsOutputModel : BindableBase
    {
        private Int64 _intMDashGrpID;
        private string _varDesc;

        /// <summary>
        /// This id shares its name with the group id on DashboardComponentsOutputModel.
        /// </summary>
        public Int64 intMDashGrpID
        {
            get => _intMDashGrpID;
            set => SetProperty(ref _intMDashGrpID, value);
        }
        public string varDesc
        {
            get => _varDesc;
            set => SetProperty(ref _varDesc, value);
        }
    }
}
