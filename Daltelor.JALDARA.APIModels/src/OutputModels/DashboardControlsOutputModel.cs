/*
 * Describes one dashboard card: its id, title, card type and card colour as enum values, a
 * click-script string, and a JSON string of datasource properties. Each setter stores through
 * SetProperty from BindableBase. The script and JSON are kept as raw text.
 */
using System;
using Daltelor.MCore.ViewModels;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class DashboardControlsOutputModel : BindableBase
    {
        private Int64 _intDashID;
        private string _varTitle;
        /// <summary>
        /// The type and colour fields hold enums even though their names start with int, so JSON
        /// must give values those enums accept.
        /// </summary>
        private DashboardType _intDashTypeID;
        private DashboardCardColor _intCardColor; // Dashboard Card Color
        private string _varClickScript;

        // This will get the Properties of the datasource used in this card in JSON
        private string _varPropsJSON;

        public Int64 intDashID
        {
            get => _intDashID;
            set => SetProperty(ref _intDashID, value);
        }
        public string varTitle
        {
            get => _varTitle;
            set => SetProperty(ref _varTitle, value);
        }
        public DashboardType intDashTypeID
        {
            get => _intDashTypeID;
            set => SetProperty(ref _intDashTypeID, value);
        }

        public DashboardCardColor intCardColor
        {
            get => _intCardColor;
            set => SetProperty(ref _intCardColor, value);
        }

        /// <summary>
        /// The click script is kept as an opaque string. Nothing here validates or runs it.
        /// </summary>
        public string varClickScript
        {
            get => _varClickScript;
            set => SetProperty(ref _varClickScript, value);
        }

        public string varPropsJSON
        {
            get => _varPropsJSON;
            set => SetProperty(ref _varPropsJSON, value);
        }
    }
}
