/*
 * Two-value switch choosing whether a transform encrypts or decrypts.
 */
namespace Alvorio.Minonor.Api
{
    internal enum SM4ManagedTransformMode
    {
        Encrypt,
        Decrypt,
    }
}
