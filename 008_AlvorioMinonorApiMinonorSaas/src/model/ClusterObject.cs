/*
 * Wraps one integer result, number, which reads 0 until setNumber is called.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class ClusterObject
    {
        private int number;

        public int getNumber()
        {
            return number;
        }

        public void setNumber(int number)
        {
            this.number = number;
        }

    }
}
