/*
 * Holds a UDP reply's sender endpoint and raw bytes. Equality and hashing use only the sender's IP
 * address, so two replies from one server compare equal whatever their contents or ports.
 */
using System;
using System.Net;

namespace Galvezo.Utility.TimeSyncronize
{
    /// <summary>
    /// 基本的なUDP通信のステート
    /// </summary>
    public abstract class UdpState : IEquatable<UdpState>
    {
        public UdpState(IPEndPoint ep, byte[] udpMsg)
        {
            EndPoint = ep;
            UdpMsg = udpMsg;
        }

        public IPEndPoint EndPoint { get; set; }

        public byte[] UdpMsg { get; set; }

        public override int GetHashCode()
        {
            return EndPoint.Address.GetHashCode();
        }

        public bool Equals(UdpState s)
        {
            if (s == null)
            {
                return false;
            }
            return EndPoint.Address.Equals(s.EndPoint.Address);
        }
    }
}
