/*
 * Empty, non-abstract base that P901 through P909 all extend; it holds no data.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.domain
{
    public  class PDFModel
    {
        
    }
}
