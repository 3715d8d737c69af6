using UnityEngine;

public class ColliderVisualizer : MonoBehaviour
{

    // 콜라이더와 콜라이더 시각화 오브젝트를 연결해두는 딕셔너리
    System.Collections.Generic.Dictionary<Collider, GameObject> dict = new System.Collections.Generic.Dictionary<Collider, GameObject>();


    // 콜라이더 시각화를 위한 기본 도형(Primitive) 생성
    GameObject CreatePrimitive(PrimitiveType type)
    {
        // 인자로 넘어온 기본 도형 타입으로 오브젝트를 생성
        var primitive = GameObject.CreatePrimitive(type);
        // 생성된 오브젝트에는 필요없는 콜라이더 컴포넌트 제거
        Destroy(primitive.GetComponent<Collider>());
        // 생성된 오브젝트 반환
        return primitive;
    }

    // 구 타입의 기본 도형 트랜스폼 갱신
    void UpdatePrimitive(GameObject primitive, SphereCollider collider)
    {
        // 로컬 위치를 구 타입의 콜라이더의 위치로 변경
        primitive.transform.localPosition = collider.center;
        // 로컬 크기를 구 타입 콜라이더의 반지름을 2배로 곱한 값으로 모든 축을 같은 값을 적용
        primitive.transform.localScale = Vector3.one * collider.radius * 2;
    }

    // 상자 타입의 기본 도형 트랜스폼 갱신
    void UpdatePrimitive(GameObject primitive, BoxCollider collider)
    {
        // 로컬 위치를 상자 타입의 콜라이더의 위치로 변경
        primitive.transform.localPosition = collider.center;
        // 로컬 크기를 상자 타입 콜라이더의 크기로 변경
        primitive.transform.localScale = collider.size;
    }

    // 캡슐 타입의 기본 도형 트랜스폼 갱신
    void UpdatePrimitive(GameObject primitive, CapsuleCollider capsuleCollider)
    {
        // 로컬 위치를 캡슐 타입의 콜라이더의 위치로 변경
        primitive.transform.localPosition = capsuleCollider.center;

        // 콜라이더의 방향에 따라 오브젝트의 회전값 변경
        if (capsuleCollider.direction == 0)
            primitive.transform.localRotation = Quaternion.Euler(0, 0, 90);
        if (capsuleCollider.direction == 2)
            primitive.transform.localRotation = Quaternion.Euler(90, 0, 0);


        // 로컬 크기를 캡슐 타입 콜라이더의 크기로 변경
        var radius = capsuleCollider.radius;

        var x = radius * 2;
        var y = capsuleCollider.height * .5f;
        var z = radius * 2;

        primitive.transform.localScale = new Vector3(x, y, z);
    }

    // 초기화
    private void Awake()
    {
        // 현재 오브젝트의 하위오브젝트에 붙어있는 모든 콜라이더 컴포넌트를 획득
        var colliders = GetComponentsInChildren<Collider>();


        foreach (var collider in colliders)
        {
            // 콜라이더가 비활성화 된 상태면 콜라이더 시각화도 생략
            if (!collider.enabled)
                continue;

            GameObject primitive;
            // 타입 비교
            if (collider is SphereCollider)
            {
                // 구 타입의 오브젝트 생성 및 초기화
                primitive = CreatePrimitive(PrimitiveType.Sphere);
                primitive.transform.SetParent(collider.transform, false);
                UpdatePrimitive(primitive, collider as SphereCollider);

            }
            else if (collider is BoxCollider)
            {
                // 상자 타입의 오브젝트 생성 및 초기화
                primitive = CreatePrimitive(PrimitiveType.Cube);
                primitive.transform.SetParent(collider.transform, false);
                UpdatePrimitive(primitive, collider as BoxCollider);
            }
            else if (collider is CapsuleCollider)
            {
                // 캡슐 타입의 오브젝트 생성 및 초기화
                primitive = CreatePrimitive(PrimitiveType.Capsule);
                primitive.transform.SetParent(collider.transform, false);
                UpdatePrimitive(primitive, collider as CapsuleCollider);
            }
            else
                continue;

            primitive.GetComponent<Renderer>().material.shader = Shader.Find("Sprites/Default");
            primitive.GetComponent<MeshRenderer>().material.color = new Color(0.3f, 0.8f, 0.3f, 0.3f);

            //딕셔너리에 콜라이더와 시각화 오브젝트 추가
            dict.Add(collider, primitive);
        }
    }

    // 매프레임 갱신
    private void Update()
    {
        // 딕셔너리에 추가된 모든 컴포넌트의 시각화 오브젝트에 대한 갱신
        foreach (var item in dict)
        {
            var collider = item.Key;
            var primitive = item.Value;

            if (collider is SphereCollider)
                UpdatePrimitive(primitive, collider as SphereCollider);
            else if (collider is BoxCollider)
                UpdatePrimitive(primitive, collider as BoxCollider);
            else
                UpdatePrimitive(primitive, collider as CapsuleCollider);
        }
    }
}
