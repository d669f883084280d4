/*
 * Declares an internal class with a single constructor that does nothing.
 */
namespace OfficeWorker
{
    class MainTabApp
    {
        public MainTabApp()
        { 
        
        }
    }
}
