/*
 * Pairs two already-serialized strings, conditionMap and gridMap, for a chain query; both fields
 * are public, so they can be assigned directly as well as through the constructor or setters.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class ChainRequest
    {
        public string conditionMap;
        public string gridMap;
        /// <summary>
        /// Leaves both strings null.
        /// </summary>
        public ChainRequest() { }
        public ChainRequest(string conditionMap, string gridMap) 
        {
            this.conditionMap = conditionMap;
            this.gridMap = gridMap;
        }

        public string getConditionMap()
        {
            return conditionMap;
        }

        public void setConditionMap(string conditionMap)
        {
            this.conditionMap = conditionMap;
        }

        public string getGridMap()
        {
            return gridMap;
        }

        public void setGridMap(string gridMap)
        {
            this.gridMap = gridMap;
        }
    }
}
