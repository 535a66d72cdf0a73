/*
 * Describes two images, a and b, each given either as a URL or as base64 text, in four independent
 * string fields.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class CompareFaceRequest
    {
        /// <summary>
        /// The a and b suffixes pair the fields. The class does not require a URL or base64 value
        /// for either image, and it does not forbid giving both.
        /// </summary>
        private string imageurla;

        private string imageurlb;

        private string imagebase64a;

        private string imagebase64b;

        public string getImageurla()
        {
            return imageurla;
        }

        public void setImageurla(string imageurla)
        {
            this.imageurla = imageurla;
        }

        public string getImageurlb()
        {
            return imageurlb;
        }

        public void setImageurlb(string imageurlb)
        {
            this.imageurlb = imageurlb;
        }

        public string getImagebase64a()
        {
            return imagebase64a;
        }

        public void setImagebase64a(string imagebase64a)
        {
            this.imagebase64a = imagebase64a;
        }

        public string getImagebase64b()
        {
            return imagebase64b;
        }

        public void setImagebase64b(string imagebase64b)
        {
            this.imagebase64b = imagebase64b;
        }

    }
}
