/*
 * Holds one server entry read from JSON, with change notification on each property so bound views
 * update. Five properties map to named JSON fields. The two connection flags are kept out of JSON
 * and always hold opposite values. GroupName places the entry in an online or an offline group.
 */
using Newtonsoft.Json;
using Daltelor.MCore.ViewModels;

namespace Daltelor.MCore.Helpers.Models
{
    public class ServerInfo : BindableBase
    {
        private int _custId;
        private bool _isConnected;
        private bool _isOfflineServer;
        private string _url = string.Empty;
        private string _name = string.Empty;
        private string _companyName = string.Empty;
        private string _imageUrl = string.Empty;
        /// <summary>
        /// Starts true so the pair agrees with _isConnected, which defaults to false, before any
        /// setter runs.
        /// </summary>
        private bool _isNotConnected = true;

        [JsonProperty(PropertyName = "varWebServiceURL")]
        public string Url
        {
            get => _url;
            set => SetProperty(ref _url, value);
        }

        [JsonProperty(PropertyName = "varCustNm")]
        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        [JsonProperty(PropertyName = "varCompanyNm")]
        public string CompanyName
        {
            get => _companyName;
            set => SetProperty(ref _companyName, value);
        }

        [JsonProperty(PropertyName = "varImageURL")]
        public string ImageURL
        {
            get => _imageUrl;
            set => SetProperty(ref _imageUrl, value);
        }

        [JsonProperty(PropertyName = "intCustID")]
        public int CustID
        {
            get => _custId;
            set => SetProperty(ref _custId, value);
        }

        [JsonIgnore]
        public bool IsConnected
        {
            get => _isConnected;
            set
            {
                // SetProperty returns false when the value is unchanged, and that ends the mutual
                // update. For example, setting true here sets IsNotConnected to false, which sets
                // IsConnected to true again; that finds no change and stops.
                if (SetProperty(ref _isConnected, value))
                {
                    IsNotConnected = !value;
                }
            }
        }

        [JsonIgnore]
        public bool IsNotConnected
        {
            get => _isNotConnected;
            set
            {
                if (SetProperty(ref _isNotConnected, value))
                {
                    IsConnected = !value;
                }
            }
        }

        public bool IsOfflineServer
        {
            get => _isOfflineServer;
            set => SetProperty(ref _isOfflineServer, value);
        }

        /// <summary>
        /// Computed from IsOfflineServer on each read, with no backing field.
        /// </summary>
        public string GroupName => IsOfflineServer ? "Offline Servers" : "Online Servers";
    }
}
