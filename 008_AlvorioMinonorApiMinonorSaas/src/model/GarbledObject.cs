/*
 * Holds three strings, sentence, position and value, each with a getter and setter. All are null
 * until set.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class GarbledObject
    {
        private string sentence;

        private string position;

        /// <summary>
        /// The setter parameter has the same name as this field, so this.value is needed to assign
        /// the field rather than the parameter.
        /// </summary>
        private string value;

        public string getSentence()
        {
            return sentence;
        }

        public void setSentence(string sentence)
        {
            this.sentence = sentence;
        }

        public string getPosition()
        {
            return position;
        }

        public void setPosition(string position)
        {
            this.position = position;
        }

        public string getValue()
        {
            return value;
        }

        public void setValue(string value)
        {
            this.value = value;
        }
    }
}
