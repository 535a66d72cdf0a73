/*
 * Holds a sort field name and an int sort value. It has the same shape as OrderBy but is a
 * separate type, so GridObject's list cannot hold it without conversion.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.domain
{
    public class Order
    {
        private string sortfield;
        private int sort;

        public string getSortfield()
        {
            return sortfield;
        }

        public void setSortfield(string sortfield)
        {
            this.sortfield = sortfield;
        }

        public int getSort()
        {
            return sort;
        }

        public void setSort(int sort)
        {
            this.sort = sort;
        }
    }
}
