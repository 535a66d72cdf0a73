/*
 * Declares no fields; an instance carries no parameters beyond its type.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class ExchangeRateRequest
    {
        public ExchangeRateRequest() { }
    }
}
