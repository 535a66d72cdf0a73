/*
 * Names the table and first-level field whose source tracing is requested, as two strings with get
 * and set pairs.
 */
using System;

namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    /**
	 * 溯源请求对象
	 * 
	 */
    public class TracingSourceRequest {
        //表名称
        private String targettable;
        //一级字段名称
        private String targetfield;

        public TracingSourceRequest() {
        }

        /**
         * 构造方法
         *
         * @param targettable 表名称
         * @param targetfield 字段名称
         */
        public TracingSourceRequest(String targettable, String targetfield) {
            // Arguments go in table, field order. The empty constructor leaves both null, and
            // neither name is checked against any schema.
            this.targettable = targettable;
            this.targetfield = targetfield;
        }

        public String getTargettable() {
            return targettable;
        }

        public void setTargettable(String targettable) {
            this.targettable = targettable;
        }

        public String getTargetfield() {
            return targetfield;
        }

        public void setTargetfield(String targetfield) {
            this.targetfield = targetfield;
        }
    }
}
