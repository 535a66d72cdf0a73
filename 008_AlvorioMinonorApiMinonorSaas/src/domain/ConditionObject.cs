/*
 * Holds the ints first and pageSize. Both default to 0 and are stored without range checks, so
 * zero or negative values pass through unchanged.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.domain
{
    public class ConditionObject
    {

        private int first;
        private int pageSize;

        public int getFirst()
        {
            return first;
        }

        public void setFirst(int first)
        {
            this.first = first;
        }

        public int getPageSize()
        {
            return pageSize;
        }

        public void setPageSize(int pageSize)
        {
            this.pageSize = pageSize;
        }
    }
}
