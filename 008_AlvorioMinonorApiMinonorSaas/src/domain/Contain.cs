/*
 * Pairs a name with a contain string. Both start null and the setters accept any value, so an
 * entry with only one half set is possible.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.domain
{
    public class Contain
    {
        private string name;
        private string contain;

        public string getName()
        {
            return name;
        }

        public void setName(string name)
        {
            this.name = name;
        }

        public string getContain()
        {
            return contain;
        }

        public void setContain(string contain)
        {
            this.contain = contain;
        }
    }
}
