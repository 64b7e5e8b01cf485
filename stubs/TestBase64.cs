// Stand-in for the TestBase64 decoder, which can't be had: hands on to the framework's base64.
namespace TestBase64
{
    public class Base64Decoder
    {
        private readonly char[] source;

        public Base64Decoder(char[] input)
        {
            source = input;
        }

        public byte[] GetDecoded()
        {
            return System.Convert.FromBase64CharArray(source, 0, source.Length);
        }
    }
}
