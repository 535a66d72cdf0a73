/*
 * Holds the sort order as a list of OrderBy entries, kept by reference and null until set.
 */
using System.Collections.Generic;

namespace Alvorio.Minonor.Api.MinonorSaas.domain
{
    public class GridObject
    {
        private List<OrderBy> orderByList;


        public List<OrderBy> getOrderByList()
        {
            return orderByList;
        }

        public void setOrderByList(List<OrderBy> orderByList)
        {
            this.orderByList = orderByList;
        }
    }
}
