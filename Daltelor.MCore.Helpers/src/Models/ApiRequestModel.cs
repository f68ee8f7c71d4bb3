/*
 * A request envelope carrying a token, with a generic subclass that adds a typed Data payload.
 */
namespace Daltelor.MCore.Helpers.Models
{
    public class ApiRequestModel
    {
        public string Token { get; set; }
    }



    public class ApiRequestModel<TModelData> : ApiRequestModel where TModelData: class, new()
    {
        public TModelData Data { get; set; }
    }

}
