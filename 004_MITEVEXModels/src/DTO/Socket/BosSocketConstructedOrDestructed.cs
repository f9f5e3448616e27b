/*
 * Carries one event flag saying whether the socket with BosSocketId was constructed (true) or
 * destructed (false).
 */
using System;

namespace MITEVEX.Models.DTO.Socket;

public class BosSocketConstructedOrDestructed
{
    public bool Constructed { get; set; }

    public Guid BosSocketId { get; set; }

    public BosSocketConstructedOrDestructed(bool constructed, Guid bosSocketId)
    {
        this.Constructed = constructed;
        BosSocketId = bosSocketId;
    }
}
