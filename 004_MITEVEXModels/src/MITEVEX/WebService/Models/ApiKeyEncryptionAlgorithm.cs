/*
 * Selects the signature algorithm for API keys: ECDSA is 0, MLDSA is 1.
 */
namespace MITEVEX.WebService.Models;

public enum ApiKeyEncryptionAlgorithm
{
    ECDSA,
    MLDSA,
}
