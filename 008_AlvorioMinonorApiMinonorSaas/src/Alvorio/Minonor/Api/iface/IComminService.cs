/*
 * Declares one service call that takes no arguments and returns a MinonorSaaSObject.
 */
using Alvorio.Minonor.Api.MinonorSaas;

namespace Alvorio.Minonor.Api.iface
{
    public interface IComminService
    {
        MinonorSaaSObject getIPAddress();
    }
}
