namespace Alvorio.ZTB.QingBiao.Properties
{
    /// <summary>
    ///   一个强类型的资源类，用于查找本地化的字符串等。
    /// </summary>
    // 此类是由 StronglyTypedResourceBuilder
    // 类通过类似于 ResGen 或 Visual Studio 的工具自动生成的。
    // 若要添加或移除成员，请编辑 .ResX 文件，然后重新运行 ResGen
    // (以 /str 作为命令选项)，或重新生成 VS 项目。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {
		static System.Resources.ResourceManager resourceMan;

		static System.Globalization.CultureInfo resourceCulture;

		internal Resources()
        {
        }

        /// <summary>
        ///   返回此类使用的缓存的 ResourceManager 实例。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
			get
			{
				if ((resourceMan == null))
				{
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Alvorio.ZTB.QingBiao.Properties.Resources", typeof(Resources).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

        /// <summary>
        ///   使用此强类型资源类，为所有资源查找
        ///   重写当前线程的 CurrentUICulture 属性。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}
        internal static byte[] Dog_xml {
            get {
                return ((byte[])(ResourceManager.GetObject(StringLookup.StringTable.k9XH1AqvL6(446), resourceCulture)));
            }
        }
        internal static byte[] Dog6_xml {
            get {
                return ((byte[])(ResourceManager.GetObject(StringLookup.StringTable.k9XH1AqvL6(464), resourceCulture)));
            }
        }
        internal static string DQZheJiang488XmlImp {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(484), resourceCulture);
            }
        }
        internal static string HeBeiSL346Imp {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(526), resourceCulture);
            }
        }
        internal static byte[] PublicKey {
            get {
                return ((byte[])(ResourceManager.GetObject(StringLookup.StringTable.k9XH1AqvL6(556), resourceCulture)));
            }
        }
        internal static string QBBaseInfo {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(578), resourceCulture);
            }
        }
        internal static string QBBaseInfo_DQShanDong {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(602), resourceCulture);
            }
        }
        internal static string QBInfo {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(648), resourceCulture);
            }
        }
        internal static string QBInfo_DQHuBeiSheng {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(664), resourceCulture);
            }
        }
        internal static string QDHashTable_DQ_YingYuan {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(706), resourceCulture);
            }
        }
        internal static string QDHashTable_DQAHYGCG {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(756), resourceCulture);
            }
        }
        internal static string QDHashTable_DQAnHui {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(800), resourceCulture);
            }
        }
        internal static string QDHashTable_DQanshan {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(842), resourceCulture);
            }
        }
        internal static string QDHashTable_DQChangShaGC {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(886), resourceCulture);
            }
        }
        internal static string QDHashTable_DQChangZhouE {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(938), resourceCulture);
            }
        }
        internal static string QDHashTable_DQChongQingGGZY {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(990), resourceCulture);
            }
        }
        internal static string QDHashTable_DQDF {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(1048), resourceCulture);
            }
        }
        internal static string QDHashTable_MeltaLor {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(1084), resourceCulture);
            }
        }
        internal static string QDHashTable_MeltaLorSanGang {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(1128), resourceCulture);
            }
        }
        internal static string QDHashTable_DQGanSuZhongGong {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(1186), resourceCulture);
            }
        }
        internal static string QDHashTable_DQGDYGCG {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(1246), resourceCulture);
            }
        }
        internal static string QDHashTable_DQGuangDong {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(1290), resourceCulture);
            }
        }
        internal static string QDHashTable_DQGuangDongFoShan {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(1340), resourceCulture);
            }
        }
        internal static string QDHashTable_DQGuangXi {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(1402), resourceCulture);
            }
        }
        internal static string QDHashTable_DQGuiZhou {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(1448), resourceCulture);
            }
        }
        internal static string QDHashTable_DQGZJYJT {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(1494), resourceCulture);
            }
        }
        internal static string QDHashTable_DQHaiNanJG {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(1538), resourceCulture);
            }
        }
        internal static string QDHashTable_DQHaiNing {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(1586), resourceCulture);
            }
        }
        internal static string QDHashTable_DQHeBei {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(1632), resourceCulture);
            }
        }
        internal static string QDHashTable_DQHeBeiJT {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(1674), resourceCulture);
            }
        }
        internal static string QDHashTable_DQHeiLongJiangGGZY {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(1720), resourceCulture);
            }
        }
        internal static string QDHashTable_DQHNGGZY {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(1784), resourceCulture);
            }
        }
        internal static string QDHashTable_DQHuBeiSheng {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(1828), resourceCulture);
            }
        }
        internal static string QDHashTable_DQHuNan {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(1880), resourceCulture);
            }
        }
        internal static string QDHashTable_DQHYC {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(1922), resourceCulture);
            }
        }
        internal static string QDHashTable_DQJiangSu {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(1960), resourceCulture);
            }
        }
        internal static string QDHashTable_DQJiangXi {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(2006), resourceCulture);
            }
        }
        internal static string QDHashTable_DQJiLin {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(2052), resourceCulture);
            }
        }
        internal static string QDHashTable_DQJISCO {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(2094), resourceCulture);
            }
        }
        internal static string QDHashTable_DQJLSYTH {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(2136), resourceCulture);
            }
        }
        internal static string QDHashTable_DQLianYunGang {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(2180), resourceCulture);
            }
        }
        internal static string QDHashTable_DQLiaoNing {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(2234), resourceCulture);
            }
        }
        internal static string QDHashTable_DQLuXiHuaGong {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(2282), resourceCulture);
            }
        }
        internal static string QDHashTable_DQNanTongGGZY {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(2336), resourceCulture);
            }
        }
        internal static string QDHashTable_DQQingHai {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(2390), resourceCulture);
            }
        }
        internal static string QDHashTable_DQShanDong {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(2436), resourceCulture);
            }
        }
        internal static string QDHashTable_DQShanXi {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(2484), resourceCulture);
            }
        }
        internal static string QDHashTable_DQSiChuan {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(2528), resourceCulture);
            }
        }
        internal static string QDHashTable_DQWuXi {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(2574), resourceCulture);
            }
        }
        internal static string QDHashTable_DQXDEJY {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(2614), resourceCulture);
            }
        }
        internal static string QDHashTable_DQXEPT {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(2656), resourceCulture);
            }
        }
        internal static string QDHashTable_DQXianECommon {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(2696), resourceCulture);
            }
        }
        internal static string QDHashTable_DQXinJiang {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(2750), resourceCulture);
            }
        }
        internal static string QDHashTable_DQXiongAn {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(2798), resourceCulture);
            }
        }
        internal static string QDHashTable_DQXiXian {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(2844), resourceCulture);
            }
        }
        internal static string QDHashTable_DQXJYGCG {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(2888), resourceCulture);
            }
        }
        internal static string QDHashTable_DQXJYGCG1 {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(2932), resourceCulture);
            }
        }
        internal static string QDHashTable_DQXMBC {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(2978), resourceCulture);
            }
        }
        internal static string QDHashTable_DQXuanCheng {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(3018), resourceCulture);
            }
        }
        internal static string QDHashTable_DQxuanchengXE {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(3068), resourceCulture);
            }
        }
        internal static string QDHashTable_DQYangHeDQ {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(3122), resourceCulture);
            }
        }
        internal static string QDHashTable_DQYCYanDuQu {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(3170), resourceCulture);
            }
        }
        internal static string QDHashTable_DQZGChuanBO {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(3220), resourceCulture);
            }
        }
        internal static string QDHashTable_DQZGJC {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(3270), resourceCulture);
            }
        }
        internal static string QDHashTable_DQZheJiang {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(3310), resourceCulture);
            }
        }
        internal static string QDHashTable_DQZhengZhou {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(3358), resourceCulture);
            }
        }
        internal static string QDHashTable_DQEllaRel {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(3408), resourceCulture);
            }
        }
        internal static string QDHashTable_JXSQYDZMC {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(3454), resourceCulture);
            }
        }
        internal static string QDInfo_DQ_YingYuan {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(3500), resourceCulture);
            }
        }
        internal static string QDInfo_DQAHYGCG {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(3540), resourceCulture);
            }
        }
        internal static string QDInfo_DQAnHui {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(3574), resourceCulture);
            }
        }
        internal static string QDInfo_DQanshan {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(3606), resourceCulture);
            }
        }
        internal static string QDInfo_DQChangShaGC {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(3640), resourceCulture);
            }
        }
        internal static string QDInfo_DQChangZhouE {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(3682), resourceCulture);
            }
        }
        internal static string QDInfo_DQChongQingGGZY {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(3724), resourceCulture);
            }
        }
        internal static string QDInfo_DQDF {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(3772), resourceCulture);
            }
        }
        internal static string QDInfo_MeltaLor {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(3798), resourceCulture);
            }
        }
        internal static string QDInfo_MeltaLorSanGang {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(3832), resourceCulture);
            }
        }
        internal static string QDInfo_DQGanSuZhongGong {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(3880), resourceCulture);
            }
        }
        internal static string QDInfo_DQGDYGCG {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(3930), resourceCulture);
            }
        }
        internal static string QDInfo_DQGuangDong {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(3964), resourceCulture);
            }
        }
        internal static string QDInfo_DQGuangDongFoShan {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(4004), resourceCulture);
            }
        }
        internal static string QDInfo_DQGuangXi {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(4056), resourceCulture);
            }
        }
        internal static string QDInfo_DQGuiZhou {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(4092), resourceCulture);
            }
        }
        internal static string QDInfo_DQGZJYJT {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(4128), resourceCulture);
            }
        }
        internal static string QDInfo_DQHaiNanJG {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(4162), resourceCulture);
            }
        }
        internal static string QDInfo_DQHaiNing {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(4200), resourceCulture);
            }
        }
        internal static string QDInfo_DQHeBei {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(4236), resourceCulture);
            }
        }
        internal static string QDInfo_DQHeBeiJT {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(4268), resourceCulture);
            }
        }
        internal static string QDInfo_DQHeiLongJiangGGZY {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(4304), resourceCulture);
            }
        }
        internal static string QDInfo_DQHNGGZY {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(4358), resourceCulture);
            }
        }
        internal static string QDInfo_DQHuBeiSheng {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(4392), resourceCulture);
            }
        }
        internal static string QDInfo_DQHuNan {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(4434), resourceCulture);
            }
        }
        internal static string QDInfo_DQHYC {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(4466), resourceCulture);
            }
        }
        internal static string QDInfo_DQJiangSu {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(4494), resourceCulture);
            }
        }
        internal static string QDInfo_DQJiangXi {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(4530), resourceCulture);
            }
        }
        internal static string QDInfo_DQJiLin {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(4566), resourceCulture);
            }
        }
        internal static string QDInfo_DQJISCO {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(4598), resourceCulture);
            }
        }
        internal static string QDInfo_DQJLSYTH {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(4630), resourceCulture);
            }
        }
        internal static string QDInfo_DQLianYunGang {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(4664), resourceCulture);
            }
        }
        internal static string QDInfo_DQLiaoNing {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(4708), resourceCulture);
            }
        }
        internal static string QDInfo_DQLuXiHuaGong {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(4746), resourceCulture);
            }
        }
        internal static string QDInfo_DQNanTongGGZY {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(4790), resourceCulture);
            }
        }
        internal static string QDInfo_DQQingHai {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(4834), resourceCulture);
            }
        }
        internal static string QDInfo_DQShanDong {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(4870), resourceCulture);
            }
        }
        internal static string QDInfo_DQShanXi {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(4908), resourceCulture);
            }
        }
        internal static string QDInfo_DQSiChuan {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(4942), resourceCulture);
            }
        }
        internal static string QDInfo_DQTaiZhouSXYTH {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(4978), resourceCulture);
            }
        }
        internal static string QDInfo_DQWuXi {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(5024), resourceCulture);
            }
        }
        internal static string QDInfo_DQXDEJY {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(5054), resourceCulture);
            }
        }
        internal static string QDInfo_DQXEPT {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(5086), resourceCulture);
            }
        }
        internal static string QDInfo_DQXianECommon {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(5116), resourceCulture);
            }
        }
        internal static string QDInfo_DQXinJiang {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(5160), resourceCulture);
            }
        }
        internal static string QDInfo_DQXiongAn {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(5198), resourceCulture);
            }
        }
        internal static string QDInfo_DQXiXian {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(5234), resourceCulture);
            }
        }
        internal static string QDInfo_DQXJYGCG {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(5268), resourceCulture);
            }
        }
        internal static string QDInfo_DQXJYGCG1 {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(5302), resourceCulture);
            }
        }
        internal static string QDInfo_DQXMBC {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(5338), resourceCulture);
            }
        }
        internal static string QDInfo_DQXuanCheng {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(5368), resourceCulture);
            }
        }
        internal static string QDInfo_DQxuanchengXE {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(5408), resourceCulture);
            }
        }
        internal static string QDInfo_DQYangHeDQ {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(5452), resourceCulture);
            }
        }
        internal static string QDInfo_DQYCYanDuQu {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(5490), resourceCulture);
            }
        }
        internal static string QDInfo_DQZGChuanBO {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(5530), resourceCulture);
            }
        }
        internal static string QDInfo_DQZGJC {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(5570), resourceCulture);
            }
        }
        internal static string QDInfo_DQZheJiang {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(5600), resourceCulture);
            }
        }
        internal static string QDInfo_DQZhengZhou {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(5638), resourceCulture);
            }
        }
        internal static string QDInfo_DQEllaRel {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(5678), resourceCulture);
            }
        }
        internal static string QDInfo_JXSQYDZMC {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(5714), resourceCulture);
            }
        }
        internal static string 开放接口授权码 {
            get {
                return ResourceManager.GetString(StringLookup.StringTable.k9XH1AqvL6(5750), resourceCulture);
            }
        }
    }
}
