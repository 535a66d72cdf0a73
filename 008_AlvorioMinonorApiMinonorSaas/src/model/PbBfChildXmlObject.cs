/*
 * Wraps the JArray of child entities returned for a parent lookup. The array reference is stored
 * and returned as is, so callers share it with this object.
 */
using Newtonsoft.Json.Linq;

namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    /**
	 * 
	 *  子xml对象
	 *   如何根据父实体及父实体id来获取子实体列表
	 * 
	 */
    public class PBBFChildXmlObject {
        private JArray list;

        public PBBFChildXmlObject() {
        }

        /**
         * 构造方法
         * @param list  子实体列表
         */
        public PBBFChildXmlObject(JArray list) {
            this.list = list;
        }

        public JArray getList() {
            return list;
        }

        public void setList(JArray list) {
            this.list = list;
        }
    }
}
