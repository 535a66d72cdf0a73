/*
 * Result enum with a single member, 成功, whose value is 1.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.SaaSEnum
{
    public enum RtnEnum
    {
        成功 = 1,
    }
}
