/*
 * Pairs a first-level field name with its list of TracingSourceInfo entries for a tracing result.
 */
using Alvorio.Minonor.Api.MinonorSaas.domain;
using System;
using System.Collections.Generic;

namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    /**
	 * 溯源对象
	 * 
	 */
    public class TracingSourceObject {
        //一级字段名称
        private String targetfield;
        //溯源信息列表
        private List<TracingSourceInfo> sourceInfos;

        public String getTargetfield() {
            return targetfield;
        }

        public void setTargetfield(String targetfield) {
            this.targetfield = targetfield;
        }

        /// <summary>
        /// Returns the stored list itself, which is null until setSourceInfos runs, so callers
        /// cannot assume an empty list.
        /// </summary>
        public List<TracingSourceInfo> getSourceInfos()
        {
            return sourceInfos;
        }

        public void setSourceInfos(List<TracingSourceInfo> sourceInfos)
        {
            this.sourceInfos = sourceInfos;
        }
    }
}
