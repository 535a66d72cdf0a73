/*
 * Holds the four strings of a child-entity lookup, each stored as given with a get and set pair:
 * the parent tag name, the key name linking child to parent, the parent's identifier and an extra
 * condition string.
 */
using System;

namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    /**
	 *
	 *
	 *  根据父实体及父实体id来获取子实体列表
	 *
	 *
	 */
    public class PBBFChildXmlRequest {

        //xml中父标签名称:如Vote_Base
        private String pbbfno;
        //子xml中用于区分父实体关联键名称:如PartitionGuid   用于Where PartitionGuid= @父实体key
        private String keyname;
        //父实体唯一标识:如DEDC50E3523049EBB0F7005056B23157 用于Where PartitionGuid= DEDC50E3523049EBB0F7005056B23157中的DEDC50E3523049EBB0F7005056B23157
        private String rowguid;
        //根据表单xml中其他条件获取子实体列表:如2,2
        private String conditionmap;

        /// <summary>
        /// Without arguments all four values stay null until set.
        /// </summary>
        public PBBFChildXmlRequest() {
        }

        /**
         * 构造方法
         * @param pbbfno  xml中父标签名称:如Vote_Base
         * @param keyname  子xml中用于区分父实体关联键名称:如PartitionGuid   用于Where PartitionGuid= @父实体key
         * @param rowguid  父实体唯一标识:如DEDC50E3523049EBB0F7005056B23157 用于Where PartitionGuid= DEDC50E3523049EBB0F7005056B23157中的DEDC50E3523049EBB0F7005056B23157 判空传null
         * @param conditionmap  根据表单xml中其他条件获取子实体列表:如2,2 表示两个实体均满足“标段企业来源 等于 2 并且 企业来源 等于 2” 则加入list
         */
        public PBBFChildXmlRequest(String pbbfno, String keyname, String rowguid, String conditionmap) {
            // Each argument is copied straight to its field in parameter order. The doc comment
            // asks for null rather than an empty rowguid, and nothing here turns one into the
            // other.
            this.pbbfno = pbbfno;
            this.keyname = keyname;
            this.rowguid = rowguid;
            this.conditionmap = conditionmap;
        }

        public String getPbbfno() {
            return pbbfno;
        }

        public void setPbbfno(String pbbfno) {
            this.pbbfno = pbbfno;
        }

        public String getKeyname() {
            return keyname;
        }

        public void setKeyname(String keyname) {
            this.keyname = keyname;
        }

        public String getRowguid() {
            return rowguid;
        }

        public void setRowguid(String rowguid) {
            this.rowguid = rowguid;
        }

        /// <summary>
        /// conditionmap stays a raw string such as "2,2"; this class does not split or count its
        /// parts.
        /// </summary>
        public String getConditionmap() {
            return conditionmap;
        }

        public void setConditionmap(String conditionmap) {
            this.conditionmap = conditionmap;
        }
    }
}
