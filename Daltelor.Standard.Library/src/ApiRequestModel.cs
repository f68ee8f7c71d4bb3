using Daltelor.Standard.Library.Enumerations;
using Daltelor.Standard.Library.Extensions;
using Newtonsoft.Json;
using System;
using System.Security.Cryptography;
using System.Text;

namespace Daltelor.Standard.Library
{
    /// <summary>
    /// Api Request Model
    /// </summary>
    public class ApiRequestModel
    {
        /// <summary>
        /// Request Time
        /// </summary>
        public DateTime RequestTime { get; set; }

        /// <summary>
        /// Api Key
        /// </summary>
        public string ApiKey { get; set; }

        /// <summary>
        /// Company Info
        /// </summary>
        public CompanyModel Company { get; set; }

        /// <summary>
        /// Application Info
        /// </summary>
        public ApplicationModel App { get; set; }

        /// <summary>
        /// License Info
        /// </summary>
        public License License { get; set; }

        /// <summary>
        /// Is valid API Key
        /// </summary>
        [JsonIgnore]
        public bool IsApiKeyValid
        {
            get
            {
                // Only RequestTime and the database name feed the key, so changes to App, License
                // or other Company fields do not affect validity. A null Company throws here.
                var testRequest = new ApiRequestModel()
                {
                    RequestTime = this.RequestTime,
                    Company = new CompanyModel()
                    {
                        charDataBaseNm = this.Company.charDataBaseNm
                    }
                };

                testRequest.SetupCredential();

                return FixedTimeEquals(testRequest.ApiKey, this.ApiKey);
            }
        }

        /// <summary>
        /// Compares two strings in time that does not depend on where they differ.
        /// </summary>
        private static bool FixedTimeEquals(string left, string right)
        {
            if (left == null || right == null)
            {
                // A null value only equals another null.
                return left == right;
            }

            // Seeding with the length XOR keeps strings of different lengths unequal even when one
            // is a prefix of the other. The loop then covers only the shorter length.
            var diff = left.Length ^ right.Length;
            for (var i = 0; i < left.Length && i < right.Length; i++)
            {
                diff |= left[i] ^ right[i];
            }

            return diff == 0;
        }

        /// <summary>
        /// Setup Credential
        /// </summary>
        private void SetupCredential()
        {
            var hashKey = "<api-request-credential-key>";

            ASCIIEncoding encoding = new ASCIIEncoding();
            HMACSHA256 hmac = new HMACSHA256(encoding.GetBytes(hashKey));

            // A time before 2000, including the default DateTime, is replaced by the current local
            // time before hashing.
            if (this.RequestTime.Year < 2000)
            {
                this.RequestTime = DateTime.Now;
            }

            // The database name and the decimal tick count are joined with no separator. For
            // example, "db" with 630000000000000000 ticks gives "db630000000000000000". A null
            // name adds nothing, and ASCII turns non-ASCII characters into '?'.
            var message = encoding.GetBytes(this.Company.charDataBaseNm + this.RequestTime.Ticks.ToString());

            byte[] hash = hmac.ComputeHash(message);
            this.ApiKey = hash.ToHexString();
        }

        /// <summary>
        /// Get the data that used throughout api request.
        /// </summary>
        /// <param name="company">Company Info</param>
        /// <returns></returns>
        public static ApiRequestModel GetApiRequest(CompanyModel company)
        {
            var result = new ApiRequestModel()
            {
                Company = company
            };

            // The key is fixed here, so later changes to Company or RequestTime leave ApiKey
            // stale.
            result.SetupCredential();

            return result;
        }

        /// <summary>
        /// Get the data that used throughout api request.
        /// </summary>
        /// <typeparam name="TModelData">TModelData is model that a class</typeparam>
        /// <param name="company"></param>
        /// <returns></returns>
        public static ApiRequestModel<TModelData> GetApiRequest<TModelData>(CompanyModel company) where TModelData : class, new()
        {
            var result = new ApiRequestModel<TModelData>()
            {
                Company = company
            };

            result.SetupCredential();

            return result;
        }
    }

    /// <summary>
    /// Api Request Model which has data.
    /// </summary>
    /// <typeparam name="TModelData"></typeparam>
    public class ApiRequestModel<TModelData> : ApiRequestModel where TModelData : class, new()
    {
        /// <summary>
        /// Data
        /// </summary>
        public TModelData Data { get; set; }
    }
}
