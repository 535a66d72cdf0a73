/*
 * Declares an internal class with no members.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.util
{
    class RSAUtil
    {
    }
}
