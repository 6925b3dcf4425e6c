-- Rows the tests read; loading this file again gives the same rows.
REPLACE INTO usuarios (id, nome, senha, observacao, validade_senha) VALUES
  (9001, 'teste', 'senha123', 'Usuário de teste', '2030-12-31');

REPLACE INTO clientes (codigo, razao_social, nome, endereco, numero, bairro, cidade, uf, telefone, ie, cnpj,
  data_Cadastro, email, contato, codigo_liberacao, baixou_codigo_em, modulos, data_liberacao, versao_nfe, ativo) VALUES
  (9001, 'Comércio Teste Ativo Ltda', 'Loja Ativa', 'Rua A', '10', 'Centro', 'Curitiba', 'PR', '4133330000',
   '1234567890', '11222333000181', '2020-01-15', 'ativa@cliente.example', 'Maria', 'ABC123', NULL, 'NFe', NULL, '4.00', '1'),
  (9002, 'Indústria Teste Inativa SA', 'Fábrica Parada', 'Rua B', '20', 'Bairro B', 'Londrina', 'PR', '4333330000',
   '0987654321', '99888777000166', '2019-05-20', 'inativa@cliente.example', 'João', '', NULL, '', NULL, '3.10', '0');

-- A zero date that MySql.Data can't read: GetDadosCliente's error path.
REPLACE INTO clientes (codigo, razao_social, nome, cnpj, data_Cadastro, ativo) VALUES
  (9003, 'Cadastro Com Data Zerada', 'Data Zerada', '55444333000122', '0000-00-00', '1');
