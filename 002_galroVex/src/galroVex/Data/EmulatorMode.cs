namespace galroVex.Data
{
   enum EmulatorMode
   {
      Cmd,
      CobraRTP,
      Demon,
      DemonOLD,
      Ostrich_1_2,
      const_2,
      galroVex_ISR,
   }
}
