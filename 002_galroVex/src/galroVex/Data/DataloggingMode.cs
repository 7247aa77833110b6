namespace galroVex.Data
{
   enum DataloggingMode
   {
      datalogDemon,
      datalogMultiByteT,
   }
}
