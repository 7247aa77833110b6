namespace galroVex.Data
{
   /// <summary>
   /// Order of the lstISR list: index 0 multi-byte, 1 Demon.
   /// </summary>
   enum DataloggingMode
   {
      datalogMultiByteT,
      datalogDemon,
   }
}
