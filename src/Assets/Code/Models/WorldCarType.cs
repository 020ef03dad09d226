/*
 * Names the two kinds of vehicle a world can use.
 */
namespace Assets.Code.Models {
  public enum WorldCarType { Car, Skateboard }
}
