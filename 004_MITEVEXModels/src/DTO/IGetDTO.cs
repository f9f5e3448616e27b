/*
 * Generic contract for objects that produce a DTO of type TDTO.
 */
namespace MITEVEX.Models.DTO;

public interface IGetDTO<TDTO>
{
    TDTO GetDTO();
}
