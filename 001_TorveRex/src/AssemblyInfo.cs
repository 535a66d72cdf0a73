using System.Reflection;
using System.Runtime.InteropServices;

// 有关程序集的一般信息由以下
// 控制。更改这些特性值可修改
// 与程序集关联的信息。
[assembly: AssemblyTitle("Alvorio 文件查看工具")]


[assembly: AssemblyDescription("")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("")]
[assembly: AssemblyProduct("Alvorio 文保示证软件")]
[assembly: AssemblyCopyright("https://www.tenderportal.example/")]
[assembly: AssemblyTrademark("Contoso 服务平台")]
[assembly: AssemblyCulture("")]

// 程序集版本由以下四个值组成:
//
//      主版本
//      次版本
//      内部版本号
//      修订号
//
[assembly: AssemblyVersion("1.0.0.0")]
// 将 ComVisible 设置为 false 会使此程序集中的类型
// 对 COM 组件不可见。如果需要从 COM 访问此程序集中的类型，
// 请将此类型的 ComVisible 特性设置为 true。
[assembly: ComVisible(false)]
