// Stand-in written for this project for ZXing (Result): what a scan reads; not the vendor's code.
namespace ZXing
{
    public class Result
    {
        public Result(string text)
        {
            Text = text;
        }

        /// <summary>The text the barcode holds.</summary>
        public string Text { get; }
    }
}
