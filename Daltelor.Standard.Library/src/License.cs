namespace Daltelor.Standard.Library
{
    /// <summary>
    /// The licence details an API request carries.
    /// </summary>
    public class License
    {
    }
}
