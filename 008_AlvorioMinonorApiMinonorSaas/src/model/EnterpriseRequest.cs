/*
 * Builds an enterprise query whose conditionMap and gridMap are strings produced by
 * JsonUtil.objectToJson at assignment time, so later changes to the source ConditionObject or
 * GridObject do not reach this request.
 */
using Alvorio.Minonor.Api.MinonorSaas.domain;
using Alvorio.Minonor.Api.MinonorSaas.util;
using System;
using System.Collections.Generic;

namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class EnterpriseRequest
    {
        public string creditCode;
        public string danweiType;
        public string conditionMap;
        public string gridMap;
        public EnterpriseRequest() { }

        /// <summary>
        /// gridObject must not be null, since getOrderByList is called on it and a null reference
        /// throws NullReferenceException before gridMap is assigned.
        /// </summary>
        public EnterpriseRequest(string creditCode, string danweiType, ConditionObject conditionObject, GridObject gridObject)
        {
            this.creditCode = creditCode;
            this.danweiType = danweiType;
            this.conditionMap = JsonUtil.objectToJson(conditionObject);
            // Only the order-by list is taken from the GridObject, placed under the single key
            // "orderby" before serialization.
            Dictionary<string, Object> dic = new Dictionary<string, Object>();
            dic.Add("orderby", gridObject.getOrderByList());
            this.gridMap = JsonUtil.objectToJson(dic);


        }

        public string getCreditCode()
        {
            return creditCode;
        }

        public void setCreditCode(string creditCode)
        {
            this.creditCode = creditCode;
        }

        public string getDanweiType()
        {
            return danweiType;
        }

        public void setDanweiType(string danweiType)
        {
            this.danweiType = danweiType;
        }

        public string getConditionMap()
        {
            return conditionMap;
        }

        /// <summary>
        /// Takes a ConditionObject yet stores its serialized string, which getConditionMap returns.
        /// </summary>
        public void setConditionMap(ConditionObject conditionObject)
        {
            this.conditionMap = JsonUtil.objectToJson(conditionObject);
        }

        public string getGridMap()
        {
            return gridMap;
        }

        /// <summary>
        /// Repeats the constructor's wrapping, building a fresh dictionary each call so the
        /// previous gridMap is replaced, not merged.
        /// </summary>
        public void setGridMap(GridObject gridObject)
        {
            Dictionary<string, Object> dic = new Dictionary<string, Object>();
            dic.Add("orderby", gridObject.getOrderByList());
            this.gridMap = JsonUtil.objectToJson(dic);
        }
    }
}
