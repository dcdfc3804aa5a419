/*
 * EventArgs wrapper holding one SmartFox data object, fixed at construction.
 */
using System;
using Sfs2X.Entities.Data;

namespace CYVERA.Network
{
  public class SmartFoxEventArgs : EventArgs
  {
    public ISFSObject Data { get; private set; }

    public SmartFoxEventArgs(ISFSObject data)
    {
      Data = data;
    }
  }
}
