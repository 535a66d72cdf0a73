/*
 * Names one field and an int sort value, and is the element type of GridObject's list. The int is
 * stored without range checks and defaults to 0.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.domain
{
    public class OrderBy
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
