/*
 * Plain holder for a request outcome: a success flag, text data and raw bytes.
 */
using System;

public class NetworkResponse
{
    public bool Success;
    public String Data;
    public byte[] RawData;
}
